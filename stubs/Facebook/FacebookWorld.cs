// Stand-in for Facebook (Facebook.Unity): the accounts, friendships, scores, app requests and posts the service would hold, kept in a local JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Facebook's side, read from and written to {persistentDataPath}/facebook.json (the start or a test writes it):
    /// <code>
    /// {
    ///   "deviceAccount": "1001",                      // the account signed in to Facebook on this phone: the one the login dialog offers
    ///   "accounts": [ { "id": "1001", "name": "Ann Smith", "installed": true,   // installed: plays this game
    ///                   "friends": ["1002", "1003"], "score": 0,
    ///                   "picture": "pictures/1001.png" } ],                    // optional image file, relative to the json file
    ///   "appRequests": [ { "id": "501", "from": "1002", "to": "1001", "message": "...", "title": "...",
    ///                      "data": "send_life", "created_time": "2024-01-01T10:00:00+0000" } ],
    ///   "posts": [ { "id": "1001_77", "from": "1001", "link": "...", "title": "...", "description": "...", "picture": "...", "created_time": "..." } ]
    /// }
    /// </code>
    /// Friendships are read both ways. App requests and shares made by the game are written back to the file.
    /// </summary>
    internal sealed class FacebookWorld
    {
        public sealed class Account
        {
            [JsonProperty("id")] public string Id;
            [JsonProperty("name")] public string Name;
            [JsonProperty("installed")] public bool Installed = true;
            [JsonProperty("friends")] public List<string> Friends = new List<string>();
            [JsonProperty("score")] public long Score;
            [JsonProperty("picture", NullValueHandling = NullValueHandling.Ignore)] public string Picture;
        }

        public sealed class AppRequest
        {
            [JsonProperty("id")] public string Id;
            [JsonProperty("from")] public string From;
            [JsonProperty("to")] public string To;
            [JsonProperty("message")] public string Message;
            [JsonProperty("title")] public string Title;
            [JsonProperty("data")] public string Data;
            [JsonProperty("created_time")] public string CreatedTime;
        }

        public sealed class Post
        {
            [JsonProperty("id")] public string Id;
            [JsonProperty("from")] public string From;
            [JsonProperty("link")] public string Link;
            [JsonProperty("title")] public string Title;
            [JsonProperty("description")] public string Description;
            [JsonProperty("picture")] public string Picture;
            [JsonProperty("created_time")] public string CreatedTime;
        }

        [JsonProperty("deviceAccount")] public string DeviceAccount;
        [JsonProperty("accounts")] public List<Account> Accounts = new List<Account>();
        [JsonProperty("appRequests")] public List<AppRequest> AppRequests = new List<AppRequest>();
        [JsonProperty("posts")] public List<Post> Posts = new List<Post>();

        public static string FilePath => Path.Combine(Application.persistentDataPath, "facebook.json");

        /// <summary>The file as it is now (an empty world when there is none).</summary>
        public static FacebookWorld Load()
        {
            var path = FilePath;
            if (!File.Exists(path)) return new FacebookWorld();
            return JsonConvert.DeserializeObject<FacebookWorld>(File.ReadAllText(path)) ?? new FacebookWorld();
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        public Account Find(string id) => id == null ? null : Accounts.FirstOrDefault(a => a.Id == id);

        public bool AreFriends(string a, string b) =>
            a != b && ((Find(a)?.Friends.Contains(b) ?? false) || (Find(b)?.Friends.Contains(a) ?? false));

        public List<Account> FriendsOf(string id) =>
            Accounts.Where(a => AreFriends(id, a.Id)).ToList();

        public string NewId() => DateTime.UtcNow.Ticks.ToString().Substring(4) + new System.Random().Next(100, 999);

        public static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss+0000");

        public string PicturePath(Account a) => string.IsNullOrEmpty(a?.Picture) ? null : Path.Combine(Path.GetDirectoryName(FilePath), a.Picture);
    }
}
