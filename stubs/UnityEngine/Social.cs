// Stand-in for the Unity engine (UnityEngine.Social / SocialPlatforms): sign-in answered by an on-screen dialog.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// The game services platform (Google Play Games on the phone). Sign-in shows the platform's dialog, a root
    /// object "SignInDialog" with the buttons "Accept" and "Cancel": nobody is signed in until a tap on Accept.
    /// Achievement progress is kept in {persistentDataPath}/social.json.
    /// </summary>
    public static partial class Social
    {
        static SocialPlatforms.Impl.LocalUser user;

        static Social()
        {
            Engine.OnReset += () => { user = null; SocialPlatforms.Impl.LocalUser.CloseDialog(); };
        }

        public static ILocalUser localUser => user ??= new SocialPlatforms.Impl.LocalUser();

        /// <summary>Sets an achievement's progress (0-100); a signed-out player's report fails.</summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!localUser.authenticated || string.IsNullOrEmpty(achievementID))
            {
                Debug.Log("[Social] ReportProgress " + achievementID + ": not signed in");
                callback?.Invoke(false);
                return;
            }
            var saved = Achievements.Load();
            saved.TryGetValue(achievementID, out var old);
            saved[achievementID] = Math.Max(old, Math.Min(100.0, progress));
            Achievements.Save(saved);
            Debug.Log("[Social] achievement " + achievementID + " " + saved[achievementID] + "%");
            callback?.Invoke(true);
        }

        /// <summary>
        /// The platform's achievements screen: a root object "AchievementsUI" with a line per achievement reported
        /// and a "Close" button. Nothing shows for a signed-out player.
        /// </summary>
        public static void ShowAchievementsUI()
        {
            if (!localUser.authenticated) { Debug.Log("[Social] ShowAchievementsUI: not signed in"); return; }
            var ui = new GameObject("AchievementsUI");
            Object.DontDestroyOnLoad(ui);
            var canvas = ui.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 32000;
            foreach (var a in Achievements.Load())
                SocialPlatforms.Impl.LocalUser.Label(ui.transform, a.Key, a.Key + ": " + (a.Value >= 100.0 ? "unlocked" : a.Value + "%"));
            SocialPlatforms.Impl.LocalUser.AddButton(ui.transform, "Close", "Close", () => Object.Destroy(ui));
        }

        static class Achievements
        {
            static string File => Path.Combine(Application.persistentDataPath, "social.json");

            internal static SortedDictionary<string, double> Load()
            {
                if (!System.IO.File.Exists(File)) return new SortedDictionary<string, double>(StringComparer.Ordinal);
                return JsonConvert.DeserializeObject<SortedDictionary<string, double>>(System.IO.File.ReadAllText(File)) ?? new SortedDictionary<string, double>(StringComparer.Ordinal);
            }

            internal static void Save(SortedDictionary<string, double> saved)
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(saved, Formatting.Indented));
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>The player signed in on this device.</summary>
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>The local player of the platform, signed in through the sign-in dialog.</summary>
    public partial class LocalUser : ILocalUser
    {
        static GameObject open;
        static Action<bool> pending;
        bool signedIn;

        public string userName => signedIn ? "Player" : "Uninitialized";
        public string id => signedIn ? "local-player" : "0";
        public bool authenticated => signedIn;

        /// <summary>A signed-in player is answered at once; otherwise the dialog asks (a new sign-in cancels one still open).</summary>
        public void Authenticate(Action<bool> callback)
        {
            if (signedIn) { callback?.Invoke(true); return; }
            Finish(false);
            pending = accepted =>
            {
                signedIn = accepted;
                Debug.Log("[Social] sign-in " + (accepted ? "accepted" : "cancelled"));
                callback?.Invoke(accepted);
            };
            open = new GameObject("SignInDialog");
            Object.DontDestroyOnLoad(open);
            var canvas = open.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 32000;
            Label(open.transform, "Message", "Sign in to " + Application.productName + " with Google Play Games?");
            AddButton(open.transform, "Accept", "Sign In", () => Finish(true));
            AddButton(open.transform, "Cancel", "Cancel", () => Finish(false));
        }

        public void SetAuthenticated(bool value) => signedIn = value;

        static void Finish(bool accepted)
        {
            var answer = pending;
            pending = null;
            if (open != null) Object.Destroy(open);
            open = null;
            answer?.Invoke(accepted);
        }

        internal static void CloseDialog() { pending = null; open = null; }

        internal static GameObject Label(Transform parent, string name, string text)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.AddComponent<Text>().text = text;
            return go;
        }

        internal static void AddButton(Transform parent, string name, string caption, Events.UnityAction onClick)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.AddComponent<Button>().onClick.AddListener(onClick);
            Label(go.transform, "Text", caption);
        }
    }
}
