using UnityEngine;

namespace GameStartup
{
    /// <summary>The player's finger and the device's keys, fed to the engine's Input a frame at a time.</summary>
    public static class Touches
    {
        /// <summary>Where an object shows on the screen, through the main camera.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            var cam = Camera.main;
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
