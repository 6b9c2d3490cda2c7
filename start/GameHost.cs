using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GameStartup
{
    /// <summary>Boots the first scene, runs the loop and carries out the player's commands.</summary>
    public class GameHost
    {
        readonly TextWriter output;
        public bool Quit => Engine.QuitRequested;

        public GameHost(string dataFolder, TextWriter output)
        {
            this.output = output;
            Engine.Reset();
            Application.persistentDataPath = Path.GetFullPath(dataFolder);
        }

        /// <summary>Registers the scenes and builds the first one (an object carrying LoadingScreen).</summary>
        public void Boot()
        {
            GameServerStandIn.Start(0);
            Scenes.Register();
            SceneLoader.LoadNow(Scenes.First);
        }

        public void Execute(string line)
        {
            var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return;
            switch (parts[0])
            {
                case "wait": Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture)); break;
                case "frames": for (int i = 0, n = int.Parse(parts[1]); i < n && !Quit; i++) Engine.Frame(); break;
                case "tap": Tap(parts[1], parts.Length > 2 ? parts[2] : null, parts.Length > 3 ? string.Join(" ", parts.Skip(3)) : null); break;
                case "type": Type(parts[1], string.Join(" ", parts.Skip(2))); break;
                case "swipe": Touches.Swipe(Object(parts[1]), Object(parts[2])); break;
                case "touch": Touches.Touch(Object(parts[1])); break;
                case "back": Touches.Back(); break;
                case "show": Show(parts.Length > 1 ? parts[1] : null); break;
                case "quit": Shutdown(); Engine.QuitRequested = true; break;
                default: output.WriteLine("unknown command: " + parts[0]); break;
            }
        }

        public void Shutdown()
        {
            if (shutDown) return;
            shutDown = true;
            Engine.Broadcast("OnApplicationQuit");
            GameServerStandIn.Stop();
        }
        bool shutDown;

        /// <summary>The active object at a hierarchy path ("Canvas/MainMenu/Play"), or the first active object of that name.</summary>
        public static GameObject Object(string path)
        {
            var go = GameObject.Find(path);
            if (go == null) throw new ArgumentException("no active object at " + path);
            return go;
        }

        /// <summary>A tap: pointer down, up and click go to the object's UI handlers (its Button's onClick runs), the
        /// finger touches the screen there; with METHOD, also what the scene wires: SendMessage of METHOD with ARG.</summary>
        public void Tap(string path, string method = null, string arg = null)
        {
            GameObject go;
            try { go = Object(path); } catch (ArgumentException e) { output.WriteLine(e.Message); return; }
            var why = UnityEngine.EventSystems.EventSystem.WhyNotReachable(go);
            if (why != null && go.GetComponent<UnityEngine.UI.Selectable>() != null) { output.WriteLine("tap " + path + " not taken: " + why); return; }
            if (UnityEngine.EventSystems.EventSystem.Tap(go, Touches.ScreenPoint(go)) == null) Touches.Touch(go);
            if (method != null) go.SendMessage(method, arg, SendMessageOptions.RequireReceiver);
            Engine.Frame();
        }

        /// <summary>Typing into the input field at PATH: its text is set as the keyboard would, and its events run.</summary>
        public void Type(string path, string text)
        {
            GameObject go;
            try { go = Object(path); } catch (ArgumentException e) { output.WriteLine(e.Message); return; }
            var field = go.GetComponent<UnityEngine.UI.InputField>();
            if (field == null) { output.WriteLine("no input field at " + path); return; }
            field.text = text;
            field.onEndEdit?.Invoke(text);
            Engine.Frame();
        }

        static object Member(object o, string name)
        {
            var t = o.GetType();
            var p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(o);
            return t.GetField(name, BindingFlags.Instance | BindingFlags.Public)?.GetValue(o);
        }

        /// <summary>Prints the active objects under PATH (not those scaled to nothing) with their positions, stretched scales, each text and each sprite, a switch's on/off and the clip a sound source plays: the screen as text.</summary>
        public void Show(string path)
        {
            output.WriteLine("--- scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " at " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + "s");
            if (path != null)
            {
                var go = GameObject.Find(path);
                if (go == null) { output.WriteLine("no active object at " + path); return; }
                Print(go.transform, 0);
            }
            else foreach (var g in Engine.RootObjects()) if (g.activeInHierarchy) Print(g.transform, 0);
        }

        void Print(Transform t, int depth)
        {
            if (!t.gameObject.activeInHierarchy || t.lossyScale.x == 0 || t.lossyScale.y == 0) return;
            var go = t.gameObject;
            var line = new string(' ', depth * 2) + go.name + " " + Pos(t.position);
            // A bar drawn by stretching (the board's score bar) shows its length as its scale.
            if (t.localScale.x != t.localScale.y) line += " scale=" + Pos(t.localScale);
            foreach (var c in go.GetComponents<Component>())
            {
                if (c is Transform || c is Behaviour b && !b.enabled) continue;
                if (Member(c, "text") is string s) line += " text=\"" + s.Replace("\n", "\\n") + "\"";
                if (Member(c, "sprite") is UnityEngine.Object sp && sp) line += " sprite=" + sp.name;
                if (Member(c, "fillAmount") is float fill && fill < 1f) line += " fill=" + fill.ToString("0.##", CultureInfo.InvariantCulture);
                if (c is UnityEngine.UI.Toggle toggle) line += toggle.isOn ? " on" : " off";
                if (c is AudioSource audio && audio.isPlaying && audio.clip != null) line += " playing=" + audio.clip.name;
            }
            output.WriteLine(line);
            foreach (Transform ch in t) Print(ch, depth + 1);
        }

        static string Pos(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", p.x, p.y);
    }
}
