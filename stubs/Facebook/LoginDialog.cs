// Stand-in for the Facebook login dialog (Facebook.Unity): an object on the screen, "FacebookLoginDialog" with the buttons "Accept" and "Cancel", that a tap answers.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Facebook.Unity
{
    /// <summary>
    /// The login screen Facebook shows over the game. It is a root object "FacebookLoginDialog" (kept across scene
    /// loads) with a "Message" text naming the account signed in on this phone, and the buttons "Accept" (log in as
    /// that account) and "Cancel". Only one is open at a time: a new login closes the one before as cancelled.
    /// </summary>
    internal static class LoginDialog
    {
        static GameObject open;
        static Action<bool> pending;

        internal static void Show(FacebookWorld world, Action<bool> answer)
        {
            Finish(false);
            pending = answer;
            var account = world.Find(world.DeviceAccount);
            open = new GameObject("FacebookLoginDialog");
            UnityEngine.Object.DontDestroyOnLoad(open);
            var canvas = open.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 32000;
            Label(open.transform, "Message", account != null
                ? "Facebook: log in to " + Application.productName + " as " + account.Name + "?"
                : "Facebook: log in to " + Application.productName + "?");
            Button(open.transform, "Accept", account != null ? "Continue as " + account.Name : "Log In", true);
            Button(open.transform, "Cancel", "Cancel", false);
        }

        static GameObject Label(Transform parent, string name, string text)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.AddComponent<Text>().text = text;
            return go;
        }

        static void Button(Transform parent, string name, string caption, bool accept)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var button = go.AddComponent<Button>();
            button.onClick.AddListener(() => Finish(accept));
            Label(go.transform, "Text", caption);
        }

        static void Finish(bool accepted)
        {
            var answer = pending;
            pending = null;
            if (open != null) UnityEngine.Object.Destroy(open);
            open = null;
            answer?.Invoke(accepted);
        }

        internal static void Close() { pending = null; open = null; }
    }
}
