// Stand-in for Facebook's Graph API (Facebook.Unity): answers the SDK's calls from the local Facebook file, in the Graph API's JSON shapes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    internal static class Graph
    {
        static Dictionary<string, object> D(params (string k, object v)[] items) { var d = new Dictionary<string, object>(); foreach (var (k, v) in items) d[k] = v; return d; }

        static Result Offline() => Application.internetReachability == NetworkReachability.NotReachable
            ? Result.Fail("Network error: the network is not reachable", -1, "NetworkError") : null;

        static string Me => FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : null;

        internal static Result FinishLogin(bool accepted, List<string> permissions)
        {
            if (!accepted) return new Result { Cancelled = true, RawResult = "{\"cancelled\":true}", ResultDictionary = D(("cancelled", true)) };
            var off = Offline(); if (off != null) return off;
            var world = FacebookWorld.Load();
            var account = world.Find(world.DeviceAccount);
            if (account == null)
                return Result.Fail("Invalid username or password: the account \"" + world.DeviceAccount + "\" does not exist", 401, "OAuthException");
            var bytes = new byte[24]; new System.Random().NextBytes(bytes);
            // The token is random bytes valid for 60 days, with every requested permission
            // granted; a real login gets its token from Facebook's servers, and the player can
            // decline permissions in the dialog there.
            var token = new AccessToken("EAA" + Convert.ToBase64String(bytes).Replace("+", "").Replace("/", "").Replace("=", ""),
                account.Id, DateTime.UtcNow.AddDays(60), permissions, DateTime.UtcNow);
            AccessToken.CurrentAccessToken = token;
            token.Store();
            var r = Result.Of(D(("user_id", account.Id), ("access_token", token.TokenString),
                ("granted_permissions", string.Join(",", permissions)), ("declined_permissions", ""),
                ("expiration_timestamp", new DateTimeOffset(token.ExpirationTime).ToUnixTimeSeconds().ToString())));
            r.AccessToken = token;
            return r;
        }

        static object Picture(FacebookWorld w, FacebookWorld.Account a)
        {
            var path = w.PicturePath(a);
            bool has = path != null && File.Exists(path);
            return D(("data", D(("url", has ? new Uri(Path.GetFullPath(path)).AbsoluteUri : ""), ("is_silhouette", !has))));
        }

        static Dictionary<string, object> User(FacebookWorld w, FacebookWorld.Account a, IEnumerable<string> fields)
        {
            var d = new Dictionary<string, object> { ["id"] = a.Id };
            foreach (var f in fields)
            {
                var parts = a.Name?.Split(' ') ?? new string[0];
                switch (f)
                {
                    case "name": d["name"] = a.Name; break;
                    case "first_name": d["first_name"] = parts.FirstOrDefault() ?? ""; break;
                    case "last_name": d["last_name"] = parts.Length > 1 ? string.Join(" ", parts.Skip(1)) : ""; break;
                    case "installed": d["installed"] = a.Installed; break;
                    case "picture": d["picture"] = Picture(w, a); break;
                }
            }
            return d;
        }

        static Dictionary<string, object> Request(FacebookWorld w, FacebookWorld.AppRequest q)
        {
            var from = w.Find(q.From); var to = w.Find(q.To);
            return D(("id", q.Id + "_" + q.To), ("from", from == null ? null : D(("id", from.Id), ("name", from.Name))),
                ("to", to == null ? null : D(("id", to.Id), ("name", to.Name))), ("message", q.Message), ("data", q.Data),
                ("created_time", q.CreatedTime), ("application", D(("id", FB.AppId), ("name", Application.productName))));
        }

        static Dictionary<string, object> Page(List<object> data) => D(("data", data), ("summary", D(("total_count", data.Count))));

        /// <summary>One Graph API call: "me", "me/friends", "me/invitable_friends", "me/apprequests", "me/scores", "app/scores",
        /// "me/permissions", "{id}", "{id}/picture", POST "me/scores" / "me/feed", DELETE "{request id}".</summary>
        internal static Result Call(string query, HttpMethod method, IDictionary<string, string> form)
        {
            var off = Offline(); if (off != null) return off;
            var q = (query ?? "").Trim();
            var args = new Dictionary<string, string>();
            int qm = q.IndexOf('?');
            if (qm >= 0)
            {
                foreach (var kv in q.Substring(qm + 1).Split('&').Where(s => s.Length > 0))
                {
                    var eq = kv.IndexOf('=');
                    args[Uri.UnescapeDataString(eq < 0 ? kv : kv.Substring(0, eq))] = eq < 0 ? "" : Uri.UnescapeDataString(kv.Substring(eq + 1));
                }
                q = q.Substring(0, qm);
            }
            if (form != null) foreach (var kv in form) args[kv.Key] = kv.Value;
            var path = q.Trim('/').Split('/').Where(s => s.Length > 0).ToList();
            if (path.Count > 0 && path[0].StartsWith("v") && path[0].Contains('.')) path.RemoveAt(0); // "v2.12/me"
            var fields = args.TryGetValue("fields", out var fs) ? fs.Split(',').Select(f => f.Trim().Split('.', '{')[0]).ToList() : new List<string> { "name" };

            if (Me == null) return Result.Fail("An active access token must be used to query information about the current user.", 2500);
            var w = FacebookWorld.Load();
            var me = w.Find(Me);
            if (me == null) return Result.Fail("Error validating access token: The session has been invalidated because the user changed their password or Facebook has changed the session for security reasons.", 190);
            if (path.Count == 0) return Result.Fail("Unsupported get request.", 100, "GraphMethodException");
            string id = path[0] == "me" ? me.Id : path[0];
            string edge = path.Count > 1 ? path[1] : null;

            if (method == HttpMethod.DELETE)
            {
                var req = w.AppRequests.FirstOrDefault(r => r.Id + "_" + r.To == id || (r.Id == id && r.To == me.Id));
                if (req == null || req.To != me.Id) return Result.Fail("(#803) Some of the aliases you requested do not exist: " + id, 803);
                w.AppRequests.Remove(req);
                w.Save();
                return Result.Of(D(("success", true)));
            }

            if (method == HttpMethod.POST)
            {
                if (id != me.Id) return Result.Fail("(#200) The user hasn't authorized the application to perform this action", 200);
                if (edge == "scores")
                {
                    if (!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
                        return Result.Fail("(#200) Requires extended permission: publish_actions", 200);
                    if (!args.TryGetValue("score", out var s) || !long.TryParse(s, out var score)) return Result.Fail("(#100) Param score must be a number", 100);
                    me.Score = score; w.Save();
                    return Result.Of(D(("success", true)));
                }
                if (edge == "feed")
                {
                    var post = new FacebookWorld.Post { Id = me.Id + "_" + w.NewId(), From = me.Id, CreatedTime = FacebookWorld.Now() };
                    args.TryGetValue("link", out post.Link); args.TryGetValue("name", out post.Title);
                    args.TryGetValue("description", out post.Description); args.TryGetValue("picture", out post.Picture);
                    if (args.TryGetValue("message", out var m) && string.IsNullOrEmpty(post.Description)) post.Description = m;
                    w.Posts.Add(post); w.Save();
                    return Result.Of(D(("id", post.Id)));
                }
                return Result.Fail("(#100) Unknown path components: /" + edge, 2500);
            }

            if (id == "app" && edge == "scores")
            {
                var players = new[] { me }.Concat(w.FriendsOf(me.Id).Where(f => f.Installed)).OrderByDescending(a => a.Score)
                    .Select(a => (object)D(("score", a.Score), ("user", D(("id", a.Id), ("name", a.Name))))).ToList();
                return Result.Of(D(("data", players)));
            }

            var who = w.Find(id);
            var request = who == null ? w.AppRequests.FirstOrDefault(r => r.Id + "_" + r.To == id) : null;
            if (who == null && request == null) return Result.Fail("(#803) Some of the aliases you requested do not exist: " + id, 803);
            if (request != null)
            {
                if (edge != null || (request.To != me.Id && request.From != me.Id)) return Result.Fail("(#803) Some of the aliases you requested do not exist: " + id, 803);
                return Result.Of(Request(w, request));
            }
            bool self = who.Id == me.Id;
            if (!self && !w.AreFriends(me.Id, who.Id) && edge != "picture" && edge != null)
                return Result.Fail("(#100) Tried accessing nonexisting field (" + edge + ")", 100);

            switch (edge)
            {
                case null:
                    return Result.Of(User(w, who, fields));
                case "picture":
                {
                    var file = w.PicturePath(who);
                    if (args.TryGetValue("redirect", out var red) && red == "false") return Result.Of(Picture(w, who));
                    // A player without an image file gets an error here; the real picture edge
                    // answers with Facebook's default silhouette image instead.
                    if (file == null || !File.Exists(file)) return Result.Fail("The user has no profile picture", 100);
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(file));
                    tex.name = who.Id;
                    var r = Result.Of(D(("url", new Uri(Path.GetFullPath(file)).AbsoluteUri)));
                    r.Texture = tex;
                    return r;
                }
                case "friends":
                    if (!self) return Result.Fail("(#100) Tried accessing nonexisting field (friends)", 100);
                    return Result.Of(Page(w.FriendsOf(me.Id).Where(f => f.Installed).Select(f => (object)User(w, f, fields)).ToList()));
                case "invitable_friends":
                    if (!self) return Result.Fail("(#100) Tried accessing nonexisting field (invitable_friends)", 100);
                    return Result.Of(D(("data", w.FriendsOf(me.Id).Where(f => !f.Installed).Select(f => (object)User(w, f, fields.Contains("name") ? fields : fields.Append("name"))).ToList())));
                case "apprequests":
                    if (!self) return Result.Fail("(#100) Tried accessing nonexisting field (apprequests)", 100);
                    return Result.Of(D(("data", w.AppRequests.Where(r => r.To == me.Id).Select(r => (object)Request(w, r)).ToList())));
                case "scores":
                    return Result.Of(D(("data", new List<object> { D(("score", who.Score), ("user", D(("id", who.Id), ("name", who.Name)))) })));
                case "permissions":
                    if (!self) return Result.Fail("(#100) Tried accessing nonexisting field (permissions)", 100);
                    // Every permission on the token is reported as granted here; the real
                    // permissions edge can also list declined permissions.
                    return Result.Of(D(("data", AccessToken.CurrentAccessToken.Permissions.Select(p => (object)D(("permission", p), ("status", "granted"))).ToList())));
            }
            return Result.Fail("(#100) Tried accessing nonexisting field (" + edge + ")", 100);
        }

        /// <summary>App requests to friends of the signed-in user, one per recipient, written to the file.</summary>
        internal static Result SendRequests(string message, IEnumerable<string> to, string data, string title)
        {
            var off = Offline(); if (off != null) return off;
            if (Me == null) return Result.Fail("An active access token must be used to query information about the current user.", 2500);
            var w = FacebookWorld.Load();
            // The requests are written at once and no dialog is shown; the real FB.AppRequest
            // first opens Facebook's request dialog, where the player can pick friends when 'to'
            // is empty, or cancel.
            var ids = (to ?? Enumerable.Empty<string>()).SelectMany(s => (s ?? "").Split(',')).Select(s => s.Trim()).Where(s => s.Length > 0).Distinct().ToList();
            if (ids.Count == 0) return Result.Fail("(#100) No recipients: the stand-in has no friend selector, name the recipients in 'to'", 100);
            if (string.IsNullOrEmpty(message)) return Result.Fail("(#100) Param message must be non-empty", 100);
            var bad = ids.Where(i => !w.AreFriends(Me, i)).ToList();
            if (bad.Count > 0) return Result.Fail("(#2) Failed to send the request: not a friend: " + string.Join(",", bad), 2);
            var requestId = w.NewId();
            foreach (var i in ids)
                w.AppRequests.Add(new FacebookWorld.AppRequest { Id = requestId, From = Me, To = i, Message = message, Title = title, Data = data, CreatedTime = FacebookWorld.Now() });
            w.Save();
            var r = Result.Of(D(("request", requestId), ("to", ids.Cast<object>().ToList())));
            r.RequestID = requestId; r.To = ids;
            return r;
        }

        internal static Result Share(Uri link, string title, string description, Uri picture)
        {
            var off = Offline(); if (off != null) return off;
            if (Me == null) return Result.Fail("An active access token must be used to query information about the current user.", 2500);
            var w = FacebookWorld.Load();
            // The post is stored at once and no dialog is shown; the real FB.ShareLink opens
            // Facebook's share dialog, which the player can cancel.
            var post = new FacebookWorld.Post
            {
                Id = Me + "_" + w.NewId(), From = Me, Link = link?.ToString(), Title = title, Description = description,
                Picture = picture?.ToString(), CreatedTime = FacebookWorld.Now(),
            };
            w.Posts.Add(post); w.Save();
            var r = Result.Of(D(("postId", post.Id)));
            r.PostId = post.Id;
            return r;
        }
    }
}
