// Stand-in for Unity's input (UnityEngine.Input): keys, mouse and touches that the start feeds frame by frame (Input.FeedKey/FeedTap/FeedSwipe/...).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// What the player does, fed by the start: each Feed call is laid on the next frames that have no input yet
    /// (a tap takes two frames: touch began + mouse down, then touch ended + mouse up). A key or button is "down"
    /// and "up" for exactly the frame it happens in; held keys and the mouse position last until changed.
    /// </summary>
    public static partial class Input
    {
        sealed class Step
        {
            public readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
            public readonly List<Touch> touches = new List<Touch>();
            public Vector3? mouse;
        }

        static readonly SortedDictionary<int, Step> schedule = new SortedDictionary<int, Step>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static Vector3 mouse;
        static int appliedThrough;
        static int lastScheduled;

        static Input() { Engine.OnReset += Clear; }

        static void Clear() { schedule.Clear(); held.Clear(); mouse = Vector3.zero; appliedThrough = 0; lastScheduled = 0; }

        /// <summary>Brings the held keys and the mouse up to the current frame; returns this frame's input.</summary>
        static Step Now()
        {
            int f = Engine.FrameCount;
            if (f < appliedThrough) Clear();
            foreach (var kv in schedule.Where(kv => kv.Key > appliedThrough && kv.Key <= f).ToList())
            {
                foreach (var k in kv.Value.down) held.Add(k);
                foreach (var k in kv.Value.up) held.Remove(k);
                if (kv.Value.mouse.HasValue) mouse = kv.Value.mouse.Value;
            }
            appliedThrough = f;
            foreach (var old in schedule.Keys.Where(k => k < f).ToList()) schedule.Remove(old);
            return schedule.TryGetValue(f, out var s) ? s : null;
        }

        static Step At(int frame) { if (!schedule.TryGetValue(frame, out var s)) schedule[frame] = s = new Step(); lastScheduled = Math.Max(lastScheduled, frame); return s; }
        static int NextFree() { Now(); return Math.Max(Engine.FrameCount + 1, lastScheduled + 1); }

        // ------------------------------------------------------------ what the scripts read

        public static bool GetKey(KeyCode key) { Now(); return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) => Now()?.down.Contains(key) == true;
        public static bool GetKeyUp(KeyCode key) => Now()?.up.Contains(key) == true;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool anyKey { get { Now(); return held.Count > 0; } }
        public static bool anyKeyDown => Now()?.down.Count > 0;
        public static Vector3 mousePosition { get { Now(); return mouse; } }
        public static Touch[] touches => Now()?.touches.ToArray() ?? Array.Empty<Touch>();
        public static int touchCount => Now()?.touches.Count ?? 0;
        public static Touch GetTouch(int index)
        {
            var t = Now()?.touches;
            if (t == null || index < 0 || index >= t.Count) throw new ArgumentException("Index out of bounds.");
            return t[index];
        }
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>As on a phone, a fed tap or swipe also moves the mouse and its left button; false feeds touches alone.</summary>
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool touchSupported => true;
        public static bool mousePresent => false;

        // ------------------------------------------------------------ what the start feeds

        /// <summary>Frames after the current one that still have fed input waiting.</summary>
        public static int PendingFrames { get { Now(); return Math.Max(0, lastScheduled - Engine.FrameCount); } }

        /// <summary>A key pressed and released: down on the next free frame, up on the one after.</summary>
        public static void FeedKey(KeyCode key) { int f = NextFree(); At(f).down.Add(key); At(f + 1).up.Add(key); }
        /// <summary>A key pressed and held until FeedKeyUp.</summary>
        public static void FeedKeyDown(KeyCode key) => At(NextFree()).down.Add(key);
        public static void FeedKeyUp(KeyCode key) => At(NextFree()).up.Add(key);

        /// <summary>The mouse pointer moved (no button change) on the next free frame.</summary>
        public static void FeedMouseMove(Vector2 screenPosition) => At(NextFree()).mouse = screenPosition;

        /// <summary>A single touch, given as is, on the next free frame.</summary>
        public static void FeedTouch(Touch touch) => At(NextFree()).touches.Add(touch);

        static void Mouse(Step s, Vector2 p, KeyCode button, bool down)
        {
            if (!simulateMouseWithTouches) return;
            s.mouse = p;
            if (button == KeyCode.None) return;
            if (down) s.down.Add(button); else s.up.Add(button);
        }

        /// <summary>
        /// A tap at a screen position: frame 1 touch began, left button down, pointer there; frame 2 touch ended,
        /// button up (the mouse part only while simulateMouseWithTouches is on).
        /// </summary>
        public static void FeedTap(Vector2 screenPosition)
        {
            int f = NextFree();
            var a = At(f); Mouse(a, screenPosition, KeyCode.Mouse0, true);
            a.touches.Add(new Touch { fingerId = 0, position = screenPosition, rawPosition = screenPosition, phase = TouchPhase.Began, tapCount = 1, deltaTime = Time.deltaTime });
            var b = At(f + 1); Mouse(b, screenPosition, KeyCode.Mouse0, false);
            b.touches.Add(new Touch { fingerId = 0, position = screenPosition, rawPosition = screenPosition, phase = TouchPhase.Ended, tapCount = 1, deltaTime = Time.deltaTime });
        }

        /// <summary>
        /// A finger (and the left button) pressed at from, moved to to over the given frames, and lifted there:
        /// touch began, moved on each step, ended.
        /// </summary>
        public static void FeedSwipe(Vector2 from, Vector2 to, int moveFrames = 5)
        {
            moveFrames = Math.Max(1, moveFrames);
            int f = NextFree();
            var a = At(f); Mouse(a, from, KeyCode.Mouse0, true);
            a.touches.Add(new Touch { fingerId = 0, position = from, rawPosition = from, phase = TouchPhase.Began, tapCount = 1, deltaTime = Time.deltaTime });
            var last = from;
            for (int i = 1; i <= moveFrames; i++)
            {
                var p = Vector2.Lerp(from, to, i / (float)moveFrames);
                var s = At(f + i); Mouse(s, p, KeyCode.None, false);
                s.touches.Add(new Touch { fingerId = 0, position = p, rawPosition = p, deltaPosition = p - last, phase = TouchPhase.Moved, deltaTime = Time.deltaTime });
                last = p;
            }
            var e = At(f + moveFrames + 1); Mouse(e, to, KeyCode.Mouse0, false);
            e.touches.Add(new Touch { fingerId = 0, position = to, rawPosition = to, phase = TouchPhase.Ended, deltaTime = Time.deltaTime });
        }
    }
}
