// Stand-in for the Facebook SDK for Unity (Facebook.Unity): init, login through a stand-in dialog, Graph API calls, app requests and shares, answered from the local Facebook file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.MiniJSON;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { IList<object> ResultList { get; } Texture2D Texture { get; } }
    public interface IAppRequestResult : IResult { string RequestID { get; } IEnumerable<string> To { get; } }
    public interface IShareResult : IResult { string PostId { get; } }

    internal class Result : IResult, ILoginResult, IGraphResult, IAppRequestResult, IShareResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public IList<object> ResultList { get; set; }
        public Texture2D Texture { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }
        public string PostId { get; set; }
        public override string ToString() => RawResult ?? Error ?? "";

        public static Result Of(object json)
        {
            var raw = Json.Serialize(json);
            var r = new Result { RawResult = raw };
            var parsed = Json.Deserialize(raw);
            r.ResultDictionary = parsed as IDictionary<string, object>;
            if (r.ResultDictionary != null && r.ResultDictionary.TryGetValue("data", out var data)) r.ResultList = data as IList<object>;
            return r;
        }

        public static Result Fail(string message, int code = 100, string type = "OAuthException")
        {
            var r = Of(new Dictionary<string, object> { ["error"] = new Dictionary<string, object> { ["message"] = message, ["type"] = type, ["code"] = code } });
            r.Error = message;
            return r;
        }
    }

    /// <summary>The access token of the signed-in user; kept in {persistentDataPath}/facebook_session.json like the SDK keeps its token on the device.</summary>
    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions, DateTime? lastRefresh)
        {
            TokenString = tokenString; UserId = userId; ExpirationTime = expirationTime;
            Permissions = permissions?.ToList() ?? new List<string>(); LastRefresh = lastRefresh;
        }
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; }
        public DateTime ExpirationTime { get; }
        public IEnumerable<string> Permissions { get; }
        public string UserId { get; }
        public DateTime? LastRefresh { get; }

        static string SessionPath => Path.Combine(Application.persistentDataPath, "facebook_session.json");

        internal void Store() => File.WriteAllText(SessionPath, JsonConvert.SerializeObject(new { TokenString, UserId, ExpirationTime, Permissions, LastRefresh }));

        internal static void Forget() { if (File.Exists(SessionPath)) File.Delete(SessionPath); }

        internal static AccessToken Restore()
        {
            if (!File.Exists(SessionPath)) return null;
            var o = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(SessionPath));
            var t = new AccessToken((string)o["TokenString"], (string)o["UserId"], (DateTime)o["ExpirationTime"],
                o["Permissions"]?.ToObject<List<string>>(), (DateTime?)o["LastRefresh"]);
            return t.ExpirationTime > DateTime.UtcNow ? t : null;
        }
    }

    /// <summary>The Facebook SDK's entry point.</summary>
    public static class FB
    {
        static bool initialized;
        static HideUnityDelegate hideUnity;

        static FB()
        {
            Engine.OnReset += () => { initialized = false; hideUnity = null; AccessToken.CurrentAccessToken = null; LoginDialog.Close(); };
        }

        public static string AppId { get; private set; }
        public static bool IsInitialized => initialized;
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.UtcNow;

        static void Later(Action a) => Engine.RunLater(a);

        /// <summary>Starts the SDK; a token kept from an earlier run signs the user in again if the account still exists.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            hideUnity = onHideUnity;
            Later(() =>
            {
                if (!initialized)
                {
                    initialized = true;
                    // AppId is a fixed text in this stub, unlike the SDK, which takes the app id
                    // from the app's Facebook settings.
                    AppId = "stand-in";
                    var token = AccessToken.Restore();
                    if (token != null && FacebookWorld.Load().Find(token.UserId) != null) AccessToken.CurrentAccessToken = token;
                }
                onInitComplete?.Invoke();
            });
        }

        /// <summary>
        /// ActivateApp only writes a log line in this stub, unlike the SDK, which sends an app
        /// activation event to Facebook's App Events.
        /// </summary>
        public static void ActivateApp() { if (initialized) Debug.Log("[Facebook] app activated"); }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
            => LogIn(permissions, callback);

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
            => LogIn(permissions, callback);

        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (!initialized) { Later(() => callback?.Invoke(Result.Fail("FB.Init() has to be called before FB.LogIn()"))); return; }
            var perms = new List<string> { "public_profile" };
            foreach (var p in permissions ?? Enumerable.Empty<string>()) if (!perms.Contains(p)) perms.Add(p);
            hideUnity?.Invoke(false);
            LoginDialog.Show(FacebookWorld.Load(), accepted => Later(() =>
            {
                hideUnity?.Invoke(true);
                callback?.Invoke(Graph.FinishLogin(accepted, perms));
            }));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            AccessToken.Forget();
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Later(() =>
            {
                Result r;
                try { r = Graph.Call(query, method, formData); }
                catch (Exception ex) { r = Result.Fail(ex.Message); }
                callback?.Invoke(r);
            });
        }

        /// <summary>
        /// The filters, excludeIds and maxRecipients arguments are ignored in this stub, unlike the
        /// SDK, which hands them to the request dialog to limit who can be picked.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Later(() => callback?.Invoke(Graph.SendRequests(message, to, data, title)));
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Later(() => callback?.Invoke(Graph.Share(contentURL, contentTitle, contentDescription, photoURL)));
        }

        /// <summary>
        /// The toId, linkCaption and mediaSource arguments are ignored in this stub, unlike the
        /// SDK, which passes them to the feed dialog, with toId naming the timeline to post on.
        /// </summary>
        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
            Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            Later(() => callback?.Invoke(Graph.Share(link, linkName, linkDescription, picture)));
        }
    }
}
