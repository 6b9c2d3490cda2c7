// Stand-in for the game's own web servers: a small HTTP server on 127.0.0.1 answering the game's endpoints from a local store.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// The game's web endpoints, served in-process by an HttpListener on 127.0.0.1. Start(port) starts it (port 0: a free
/// port) and points ServerSettings.Host at it. What the endpoints carry is kept in {dataFolder}/server.json
/// (default dataFolder: {persistentDataPath}/gameserver):
/// <code>
/// { "users": { "FBID": { "gold": 0, "lastLevel": 1, "levels": { "1": 1200 }, "levelStartTimes": { "1": "..." }, "levelTimes": { "1": "..." } } },
///   "constants": [ { "ConstantName": "Session_Duration", "ConstantValue": "300" } ],
///   "mails": [ ... ], "purchases": [ ... ], "imagePosts": [ ... ] }
/// </code>
/// Any other GET path is a file below {dataFolder}/files (level files: files/and-apk/Unity/..., files/Test-Levels/...).
/// Endpoints: game_api/GetServerTime.php (this machine's UTC time), myip/ (the caller's address),
/// serverdata/christmascookies/{level-data-save, level-data-save-multi, gold-save, level-store-time,
/// level-start-store-time, level-data, level-data-friends, level-data-friends3, image-post}.php, gp_api/get_gp_constants.php,
/// games[2]/gummyparadise/gp_api/{email, forgotpsw}.php (mails are recorded, not sent), verify_google_com.php (recorded,
/// never answered as verified).
/// </summary>
public static class GameServerStandIn
{
    static HttpListener listener;
    static Thread thread;
    static readonly object gate = new object();

    public static string DataFolder { get; private set; }
    public static string Address { get; private set; }
    public static bool Running => listener != null && listener.IsListening;

    /// <summary>Starts the server on 127.0.0.1:port (0 picks a free port) and sets ServerSettings.Host to it; answers its address.</summary>
    public static string Start(int port = 0, string dataFolder = null)
    {
        lock (gate)
        {
            Stop();
            DataFolder = Path.GetFullPath(dataFolder ?? Path.Combine(UnityEngine.Application.persistentDataPath, "gameserver"));
            Directory.CreateDirectory(DataFolder);
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
            }
            Address = "http://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            var l = listener;
            thread = new Thread(() => Serve(l)) { IsBackground = true, Name = "GameServerStandIn" };
            thread.Start();
            ServerSettings.Host = Address;
            return Address;
        }
    }

    public static void Stop()
    {
        lock (gate)
        {
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
            listener = null; thread = null;
        }
    }

    static void Serve(HttpListener l)
    {
        while (l.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = l.GetContext(); } catch (Exception) { return; }
            try { Handle(ctx); }
            catch (Exception ex)
            {
                try { Reply(ctx, 500, "text/plain", ex.Message); } catch (Exception) { }
            }
        }
    }

    static void Reply(HttpListenerContext ctx, int status, string type, string body)
    {
        var bytes = Encoding.UTF8.GetBytes(body ?? "");
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = type + "; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.OutputStream.Close();
    }

    static NameValueCollection Fields(HttpListenerRequest req)
    {
        var fields = HttpUtility.ParseQueryString(req.Url.Query);
        if (req.HasEntityBody)
        {
            string body;
            using (var r = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8)) body = r.ReadToEnd();
            if ((req.ContentType ?? "").StartsWith("application/x-www-form-urlencoded") || !(req.ContentType ?? "").Contains("multipart"))
                fields.Add(HttpUtility.ParseQueryString(body));
        }
        return fields;
    }

    // ---------------------------------------------------------------- the store

    static string StorePath => Path.Combine(DataFolder, "server.json");

    static JObject Load() => File.Exists(StorePath) ? JObject.Parse(File.ReadAllText(StorePath)) : new JObject();
    static void Save(JObject o) => File.WriteAllText(StorePath, o.ToString(Formatting.Indented));

    static JObject Section(JObject o, string name) => (JObject)(o[name] as JObject ?? (o[name] = new JObject()));
    static JArray List(JObject o, string name) => (JArray)(o[name] as JArray ?? (o[name] = new JArray()));

    static JObject User(JObject store, string id, bool create)
    {
        var users = Section(store, "users");
        if (users[id] is JObject u) return u;
        if (!create) return null;
        u = new JObject { ["gold"] = 0, ["lastLevel"] = 1, ["levels"] = new JObject(), ["levelStartTimes"] = new JObject(), ["levelTimes"] = new JObject() };
        users[id] = u;
        return u;
    }

    static int Int(string s) => int.TryParse((s ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;
    static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    static void Reach(JObject user, int level) { if (level > (int)user["lastLevel"]) user["lastLevel"] = level; }

    static void SaveScore(JObject user, int level, int score)
    {
        if (level <= 0) return;
        var levels = Section(user, "levels");
        var key = level.ToString(CultureInfo.InvariantCulture);
        if (levels[key] == null || (int)levels[key] < score) levels[key] = score;
        Reach(user, level);
    }

    static int Score(JObject user, int level) => (int?)Section(user, "levels")[level.ToString(CultureInfo.InvariantCulture)] ?? 0;

    static IEnumerable<string> Ids(string csv) => (csv ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0);

    static bool LooksLikeMail(string s) => !string.IsNullOrEmpty(s) && s.IndexOf('@') > 0 && s.IndexOf('.', s.IndexOf('@')) > s.IndexOf('@') + 1;

    // ---------------------------------------------------------------- the endpoints

    static void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        var path = req.Url.AbsolutePath;
        var f = Fields(req);
        lock (gate)
        {
            var store = Load();
            string Text(string s) { Reply(ctx, 200, "text/plain", s); return null; }
            string Xml(XElement x) { Reply(ctx, 200, "text/xml", x.ToString(SaveOptions.DisableFormatting)); return null; }

            if (path.EndsWith("/game_api/GetServerTime.php")) { Text(Now()); return; }
            if (path.TrimEnd('/').EndsWith("/myip")) { Text(req.RemoteEndPoint.Address.ToString()); return; }
            if (path.EndsWith("/verify_google_com.php"))
            {
                List(store, "purchases").Add(new JObject { ["data"] = f["data"], ["signature"] = f["signature"], ["currencycode"] = f["currencycode"],
                    ["price"] = f["price"], ["isnew"] = f["isnew"], ["game"] = f["game"], ["time"] = Now(), ["verified"] = false });
                Save(store);
                Text("false");
                return;
            }
            if (path.EndsWith("/gp_api/email.php") || path.EndsWith("/gp_api/forgotpsw.php"))
            {
                var to = f["mailid"];
                bool ok = LooksLikeMail(to);
                if (ok)
                {
                    List(store, "mails").Add(new JObject { ["to"] = to, ["kind"] = path.EndsWith("email.php") ? "verification" : "password", ["path"] = path, ["time"] = Now() });
                    Save(store);
                }
                Text(ok ? "true" : "false");
                return;
            }
            if (path.EndsWith("/gp_api/get_gp_constants.php"))
            {
                var data = new JArray(List(store, "constants").OfType<JObject>().Select(c => new JObject
                {
                    ["ConstantName"] = new JObject { ["S"] = (string)c["ConstantName"] },
                    ["ConstantValue"] = new JObject { ["S"] = (string)c["ConstantValue"] },
                }));
                Reply(ctx, 200, "application/json", new JObject { ["data"] = data }.ToString(Formatting.None));
                return;
            }

            var name = path.Substring(path.LastIndexOf('/') + 1);
            if (path.Contains("/serverdata/") && name.EndsWith(".php"))
            {
                var id = f["fbId"];
                switch (name)
                {
                    case "level-data-save.php":
                        SaveScore(User(store, id, true), Int(f["levelno"]), Int(f["score"])); Save(store); Text("success"); return;
                    case "level-data-save-multi.php":
                    {
                        var u = User(store, id, true);
                        var levels = Ids(f["levelno"]).ToList(); var scores = Ids(f["score"]).ToList();
                        for (int i = 0; i < levels.Count && i < scores.Count; i++) SaveScore(u, Int(levels[i]), Int(scores[i]));
                        if (f["gold"] != null) u["gold"] = Int(f["gold"]);
                        Save(store); Text("success"); return;
                    }
                    case "gold-save.php":
                        User(store, id, true)["gold"] = Int(f["gold"]); Save(store); Text("success"); return;
                    case "level-store-time.php":
                    {
                        var u = User(store, id, true); var level = Int(f["levelno"]);
                        Section(u, "levelTimes")[level.ToString(CultureInfo.InvariantCulture)] = Now(); Reach(u, level);
                        Save(store); Text("success"); return;
                    }
                    case "level-start-store-time.php":
                    {
                        var u = User(store, id, true); var level = Int(f["levelno"]);
                        Section(u, "levelStartTimes")[level.ToString(CultureInfo.InvariantCulture)] = Now(); Reach(u, level);
                        Save(store); Text("success"); return;
                    }
                    case "image-post.php":
                        List(store, "imagePosts").Add(new JObject { ["type"] = f["type"], ["fbid1"] = f["fbid1"], ["fbid2"] = f["fbid2"], ["time"] = Now() });
                        Save(store); Text("success"); return;
                    case "level-data.php":
                    {
                        var u = User(store, id, false);
                        var x = new XElement("LevelDatas");
                        var e = new XElement("LevelData", new XAttribute("userId", id ?? ""), new XAttribute("LastLevel", u == null ? 1 : (int)u["lastLevel"]),
                            new XAttribute("gold", u == null ? 0 : (int)u["gold"]));
                        if (u != null)
                            foreach (var p in Section(u, "levels").Properties().OrderBy(p => Int(p.Name)))
                                e.Add(new XElement("Level", new XAttribute("levelno", p.Name), new XAttribute("score", (int)p.Value)));
                        x.Add(e);
                        Xml(x); return;
                    }
                    case "level-data-friends.php":
                    case "level-data-friends3.php":
                    {
                        var x = new XElement("LevelDatas");
                        var levels = Ids(f["levelno"]).Select(Int).ToList();
                        foreach (var friend in Ids(id))
                        {
                            var u = User(store, friend, false);
                            if (u == null) continue;
                            foreach (var level in levels)
                            {
                                var e = new XElement("LevelData", new XAttribute("userId", friend), new XAttribute("LastLevel", (int)u["lastLevel"]),
                                    new XAttribute("score", Score(u, level)));
                                if (name == "level-data-friends3.php") e.Add(new XAttribute("level", level));
                                x.Add(e);
                            }
                        }
                        Xml(x); return;
                    }
                }
            }

            if (req.HttpMethod == "GET")
            {
                var rel = Uri.UnescapeDataString(path).TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
                var files = Path.Combine(DataFolder, "files");
                var file = Path.GetFullPath(Path.Combine(files, rel));
                if (file.StartsWith(Path.GetFullPath(files) + Path.DirectorySeparatorChar) && File.Exists(file))
                {
                    var bytes = File.ReadAllBytes(file);
                    ctx.Response.StatusCode = 200;
                    ctx.Response.ContentType = file.EndsWith(".xml") ? "text/xml" : "application/octet-stream";
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.OutputStream.Close();
                    return;
                }
            }
            Reply(ctx, 404, "text/plain", "Not Found");
        }
    }
}
