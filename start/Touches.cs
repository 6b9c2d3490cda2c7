using UnityEngine;

namespace GameStartup
{
    /// <summary>The player's finger and the device's keys, fed to the engine's Input a frame at a time.</summary>
    public static class Touches
    {
        /// <summary>Where an object shows on the screen: through the camera drawn last that draws its layer.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            Camera cam = null;
            foreach (var c in Object.FindObjectsOfType<Camera>())
                if (c.enabled && (c.cullingMask & (1 << go.layer)) != 0 && (cam == null || c.depth > cam.depth)) cam = c;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        /// <summary>A finger down on one object and up on another: the engine's touches, then the gesture library's events.</summary>
        public static void Swipe(GameObject from, GameObject to)
        {
            Vector2 a = ScreenPoint(from), b = ScreenPoint(to);
            Input.FeedSwipe(a, b);
            Gesture.TouchDown(a);
            RunFed();
            Gesture.TouchUp(b);
            Engine.Frame();
        }

        public static void Touch(GameObject on)
        {
            var p = ScreenPoint(on);
            Input.FeedTap(p);
            Gesture.TouchDown(p);
            RunFed();
            Gesture.TouchUp(p);
            Engine.Frame();
        }

        public static void Back()
        {
            Input.FeedKey(KeyCode.Escape);
            RunFed();
        }

        static void RunFed() { while (Input.PendingFrames > 0 && !Engine.QuitRequested) Engine.Frame(); Engine.Frame(); }
    }
}
