// Stand-in for Unity's WWW and WWWForm (UnityEngine): real HTTP (and file://) requests over HttpClient, started on creation and polled by the player loop; `yield return www` waits for the answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Form fields sent as application/x-www-form-urlencoded, or multipart/form-data once binary data is added.</summary>
    public partial class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
        bool multipart;

        public void AddField(string fieldName, string value) => fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            multipart = true;
            fields.Add((fieldName, contents ?? Array.Empty<byte>(), fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = ContentType };
        internal string ContentType => multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";

        public byte[] data
        {
            get
            {
                if (!multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.data)))));
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in fields)
                {
                    W("--" + boundary + "\r\n");
                    if (f.fileName == null) W("Content-Disposition: form-data; name=\"" + f.name + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    else W("Content-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mime + "\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    W("\r\n");
                }
                W("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// A web request that starts when made: GET, or POST with a form or bytes. isDone turns true once the answer
    /// is in; error is null on success, else the failure or "&lt;status&gt; &lt;reason&gt;" for an HTTP error.
    /// </summary>
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly Task<(byte[] body, string error, Dictionary<string, string> headers)> task;
        byte[] body = Array.Empty<byte>();
        string err;
        Dictionary<string, string> respHeaders = new Dictionary<string, string>();
        bool collected;

        public string url { get; }

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Send(url, postData, headers);
        }

        static async Task<(byte[], string, Dictionary<string, string>)> Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url == null) return (Array.Empty<byte>(), "URL is null", new Dictionary<string, string>());
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    var path = Uri.UnescapeDataString(new Uri(url).LocalPath);
                    return File.Exists(path) ? (await File.ReadAllBytesAsync(path), null, new Dictionary<string, string>())
                                             : (Array.Empty<byte>(), "Couldn't open file " + path, new Dictionary<string, string>());
                }
                using var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    string ct = null;
                    if (headers != null && headers.TryGetValue("Content-Type", out ct)) req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                    else req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var h in headers.Where(h => h.Key != "Content-Type")) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var resp = await client.SendAsync(req).ConfigureAwait(false);
                var bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var hs = resp.Headers.Concat(resp.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(", ", h.Value));
                hs["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                string error = resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase;
                return (bytes, error, hs);
            }
            catch (TaskCanceledException) { return (Array.Empty<byte>(), "Request timeout", new Dictionary<string, string>()); }
            catch (HttpRequestException ex) { return (Array.Empty<byte>(), ex.InnerException?.Message ?? ex.Message, new Dictionary<string, string>()); }
            catch (Exception ex) { return (Array.Empty<byte>(), ex.Message, new Dictionary<string, string>()); }
        }

        bool waited;
        void Collect()
        {
            // Game time runs faster than the clock here, so the first look waits (a few seconds at most) for the
            // answer: a request to this machine is done by the next frame, and runs repeat.
            if (!collected && !waited) { waited = true; task.Wait(TimeSpan.FromSeconds(5)); }
            if (collected || !task.IsCompleted) return;
            collected = true;
            (body, err, respHeaders) = task.Result;
        }

        public bool isDone { get { Collect(); return collected; } }
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Progress here jumps straight from 0 to 1 when the answer is collected, unlike Unity's
        /// WWW, which reports fractional download progress while the request runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        /// <summary>
        /// Upload progress is likewise only 0 or 1 here, unlike Unity, which reports the fraction
        /// of the body sent so far.
        /// </summary>
        public float uploadProgress => isDone ? 1f : 0f;
        public string error { get { Collect(); return collected ? err : null; } }
        public byte[] bytes { get { Collect(); return body; } }
        public int bytesDownloaded => bytes.Length;
        public string text { get { Collect(); return collected ? Encoding.UTF8.GetString(body).TrimStart('\uFEFF') : ""; } }
        public Dictionary<string, string> responseHeaders { get { Collect(); return respHeaders; } }
        /// <summary>A new texture holding the downloaded bytes (blank: nothing is decoded).</summary>
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public Texture2D textureNonReadable => texture;
        public void LoadImageIntoTexture(Texture2D tex) { tex?.LoadImage(bytes); }
        public void Dispose() { }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);
    }
}
