// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUI): controls return their current value, take queued clicks and typing, and each OnGUI pass records what it drew.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public partial class GUI
    {
        public delegate void WindowFunction(int id);

        /// <summary>One control drawn in the current OnGUI pass, with its rect in screen pixels.</summary>
        public sealed class DrawnControl
        {
            public string Kind;      // Window, ScrollView, Label, Button, Toggle, TextField, Texture
            public string Text;      // caption, label text or texture name
            public string Value;     // toggle state / field text; null for the others
            public Rect Rect;        // screen rect (window and scroll offsets applied)
            public bool Visible;     // false when clipped away by its window or scroll view
            public int Index;        // control order within the pass (keyboard focus follows it)

            public override string ToString()
            {
                var s = string.Format(CultureInfo.InvariantCulture, "#{0} {1} \"{2}\" at ({3},{4} {5}x{6})",
                    Index, Kind, Text, Rect.x, Rect.y, Rect.width, Rect.height);
                if (Value != null) s += " = " + Value;
                if (!Visible) s += " (clipped)";
                return s;
            }
        }

        /// <summary>The controls drawn this frame, in drawing order. Cleared before each frame's OnGUI pass.</summary>
        public static readonly List<DrawnControl> DrawnThisFrame = new List<DrawnControl>();

        struct Area { public Vector2 origin; public Rect clip; }
        static readonly List<Area> areas = new List<Area>();
        static Vector2? queuedClick, liveClick;
        static string queuedText;
        static int keyboardControl = -1;

        /// <summary>A mouse click at a screen point, taken by the first control under it in the next OnGUI pass.</summary>
        public static void Click(float x, float y) { queuedClick = new Vector2(x, y); }

        /// <summary>Clicks the middle of the first control of this frame whose caption is <paramref name="text"/>; false if none.</summary>
        public static bool Click(string text)
        {
            foreach (var c in DrawnThisFrame)
                if (c.Visible && c.Text == text && c.Kind != "Window" && c.Kind != "ScrollView")
                {
                    Click(c.Rect.center.x, c.Rect.center.y);
                    return true;
                }
            return false;
        }

        /// <summary>Text typed into the field that has keyboard focus (the last clicked one), replacing its content in the next pass.</summary>
        public static void Type(string text) { queuedText = text; }

        /// <summary>The controls of this frame, one per line.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (var c in DrawnThisFrame) sb.AppendLine(c.ToString());
            return sb.ToString();
        }

        static GUI()
        {
            Engine.BeforeOnGUI += BeginPass;
            Engine.OnReset += () => { BeginPass(); liveClick = null; queuedText = null; keyboardControl = -1; };
        }

        // Runs before each frame's OnGUI pass.
        static void BeginPass()
        {
            DrawnThisFrame.Clear();
            areas.Clear();
            liveClick = queuedClick;   // a click lives for one pass only
            queuedClick = null;
        }

        static Area Current => areas.Count > 0 ? areas[areas.Count - 1]
            : new Area { origin = Vector2.zero, clip = new Rect(float.MinValue / 4, float.MinValue / 4, float.MaxValue / 2, float.MaxValue / 2) };

        static Rect Intersect(Rect a, Rect b)
        {
            float x0 = Math.Max(a.xMin, b.xMin), y0 = Math.Max(a.yMin, b.yMin);
            float x1 = Math.Min(a.xMax, b.xMax), y1 = Math.Min(a.yMax, b.yMax);
            return new Rect(x0, y0, Math.Max(0, x1 - x0), Math.Max(0, y1 - y0));
        }

        static DrawnControl Record(string kind, Rect position, string text, string value)
        {
            var area = Current;
            var screen = new Rect(position.x + area.origin.x, position.y + area.origin.y, position.width, position.height);
            var c = new DrawnControl { Kind = kind, Text = text ?? string.Empty, Value = value, Rect = screen,
                Visible = area.clip.Overlaps(screen), Index = DrawnThisFrame.Count };
            DrawnThisFrame.Add(c);
            return c;
        }

        // True once for the first control under the live click (inside its clip); the click is used up.
        static bool TakeClick(DrawnControl c)
        {
            if (liveClick == null) return false;
            var p = liveClick.Value;
            if (!c.Rect.Contains(p) || !Current.clip.Contains(p)) return false;
            liveClick = null;
            return true;
        }

        static string Name(Texture t) => t == null ? "(no texture)" : t.name;

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Record("Window", clientRect, text, null);
            var outer = Current;
            var screen = new Rect(clientRect.x + outer.origin.x, clientRect.y + outer.origin.y, clientRect.width, clientRect.height);
            areas.Add(new Area { origin = screen.position, clip = Intersect(outer.clip, screen) });
            try { func(id); }
            finally { areas.RemoveAt(areas.Count - 1); }
            return clientRect;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            var c = Record("ScrollView", position, string.Empty, scrollPosition.ToString());
            // The content can scroll only as far as it is larger than the visible area.
            scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Math.Max(0, viewRect.width - position.width));
            scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Math.Max(0, viewRect.height - position.height));
            areas.Add(new Area { origin = c.Rect.position - scrollPosition + viewRect.position, clip = Intersect(Current.clip, c.Rect) });
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            if (areas.Count == 0) throw new InvalidOperationException("EndScrollView without BeginScrollView");
            areas.RemoveAt(areas.Count - 1);
        }

        public static void Label(Rect position, string text) { Record("Label", position, text, null); }

        public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, Name(image), null); }

        public static bool Button(Rect position, string text)
        {
            var c = Record("Button", position, text, null);
            return TakeClick(c);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            var c = Record("Toggle", position, text, null);
            if (TakeClick(c)) value = !value;
            c.Value = value ? "on" : "off";
            return value;
        }

        public static bool Toggle(Rect position, bool value, Texture image)
        {
            var c = Record("Toggle", position, Name(image), null);
            if (TakeClick(c)) value = !value;
            c.Value = value ? "on" : "off";
            return value;
        }

        public static string TextField(Rect position, string text) => TextField(position, text, -1);

        public static string TextField(Rect position, string text, int maxLength)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));
            var c = Record("TextField", position, string.Empty, null);
            if (TakeClick(c)) keyboardControl = c.Index;
            if (keyboardControl == c.Index && queuedText != null)
            {
                text = queuedText;
                queuedText = null;
            }
            if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
            c.Value = text;
            return text;
        }
    }
}
