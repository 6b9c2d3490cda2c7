// Stand-in for the Unity engine (UnityEngine): the player loop, messages, coroutines, Instantiate/Destroy and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Plays the engine's part: keeps the scene's objects and runs the frame loop in Unity's order.</summary>
    public static partial class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly List<Action> later = new List<Action>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static string activeScene = "";
        internal static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();

        /// <summary>Raised once per frame, after LateUpdate.</summary>
        public static event Action OnFrame;
        /// <summary>Raised by Reset, for stand-ins that keep state of their own.</summary>
        public static event Action OnReset;
        /// <summary>Raised once per frame before the OnGUI pass.</summary>
        public static event Action BeforeOnGUI;
        /// <summary>Frames run so far.</summary>
        public static int FrameCount { get; private set; }
        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>Seconds of game time that one frame advances.</summary>
        public static float FrameStep = 1f / 30f;

        public static void RegisterScene(string name, Action builder) => sceneBuilders[name] = builder;
        public static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToList();
        public static IEnumerable<GameObject> RootObjects() => AllObjects().Where(g => g.transform.parent == null);
        public static void RunLater(Action a) { lock (later) later.Add(a); }

        /// <summary>Drops every object and state: a fresh engine (used by tests).</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); pendingDestroy.Clear(); lock (later) later.Clear(); asyncLoads.Clear();
            pendingScene = null; activeScene = ""; QuitRequested = false; FrameCount = 0;
            // Random gets the same fixed seed on every reset, so its sequence repeats from run to
            // run, unlike Unity, where the starting seed differs between runs.
            Time.Reset(); Random.InitState(12345);
            try { OnReset?.Invoke(); } catch (Exception ex) { Debug.LogException(ex); }
            PlayerPrefs.Reload();
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static int RootIndex(Transform t) => objects.Where(g => g.transform.parent == null).ToList().IndexOf(t.gameObject);

        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var trimmed = path.TrimStart('/');
            var parts = trimmed.Split('/');
            foreach (var g in objects.ToList())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (parts.Length == 1) { if (g.name == trimmed) return g; continue; }
                // match the path from the end upwards
                var t = g.transform; bool ok = true;
                for (int i = parts.Length - 1; i >= 0; i--)
                {
                    if (t == null || t.name != parts[i]) { ok = false; break; }
                    t = t.parent;
                }
                if (ok && (!path.StartsWith("/") || t == null)) return g;
            }
            return null;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var g in objects.ToList())
            {
                if (g.destroyed || (!includeInactive && !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToList())
                    if (!c.destroyed && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabledValue)) yield return c;
            }
        }

        // ---------------------------------------------------------------- components and activation

        internal static Component AddComponent(GameObject go, Type type, bool runAwake)
        {
            if (type == typeof(Transform)) return go.transform;
            if (typeof(RectTransform).IsAssignableFrom(type) || NeedsRect(type)) EnsureRect(go);
            if (type == typeof(RectTransform)) return go.transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t, runAwake);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            if (c is MonoBehaviour mb) Serialization.ApplyDefaults(mb);
            if (runAwake && !go.isAsset && go.activeInHierarchy) Wake(c);
            return c;
        }

        static bool NeedsRect(Type t) => t.Namespace == "UnityEngine.UI" || t.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>().Any(r => r.m_Type0 == typeof(RectTransform));

        internal static void EnsureRect(GameObject go)
        {
            if (go.transform is RectTransform) return;
            var old = go.transform; var rt = new RectTransform();
            rt.Attach(go); rt.CopyLocalFrom(old);
            rt.parentValue = old.parentValue;
            if (old.parentValue != null) { int i = old.parentValue.children.IndexOf(old); old.parentValue.children[i] = rt; }
            foreach (var ch in old.children) { ch.parentValue = rt; rt.children.Add(ch); }
            go.components[0] = rt;
        }

        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (mb.enabledValue && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
            }
            else if (c is Behaviour b) b.OnEngineEnable();
        }

        internal static HashSet<Component> ActiveSnapshot(GameObject go)
        {
            var set = new HashSet<Component>();
            Snapshot(go, set);
            return set;
        }
        static void Snapshot(GameObject go, HashSet<Component> set)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components) set.Add(c);
            foreach (var ch in go.transform.children) Snapshot(ch.gameObject, set);
        }

        internal static void ActivationChanged(GameObject go, HashSet<Component> before)
        {
            if (go.isAsset || go.destroyed) return;
            var after = ActiveSnapshot(go);
            // deactivated: OnDisable, coroutines stop
            foreach (var c in before.Where(c => !after.Contains(c)).ToList())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.coroutines.Clear();
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                }
                else if (c is Behaviour b && b.enabledValue) b.OnEngineDisable();
            }
            // activated: Awake (first time) and OnEnable, in hierarchy order
            foreach (var c in Ordered(go).Where(c => after.Contains(c) && !before.Contains(c)).ToList())
                if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
        }

        static IEnumerable<Component> Ordered(GameObject go)
        {
            foreach (var c in go.components.ToList()) yield return c;
            foreach (var ch in go.transform.children.ToList())
                foreach (var c in Ordered(ch.gameObject)) yield return c;
        }

        internal static void EnabledChanged(Behaviour b, bool wasRunning)
        {
            if (b.owner == null || b.owner.isAsset) return;
            bool now = b.isActiveAndEnabled;
            if (b is MonoBehaviour mb)
            {
                if (now && !wasRunning) { if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); } if (!mb.onEnableCalled) { mb.onEnableCalled = true; Call(mb, "OnEnable"); } }
                else if (!now && wasRunning && mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
            }
            else if (now && !wasRunning) b.OnEngineEnable();
            else if (!now && wasRunning) b.OnEngineDisable();
        }

        // ---------------------------------------------------------------- messages

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static MethodInfo FindMethod(Type t, string name, int argCount)
        {
            var key = (t, name, argCount);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var ty = t; ty != null && m == null; ty = ty.BaseType)
                m = ty.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a message (Awake, Update, ...) on a behaviour; an exception is logged as Unity does.</summary>
        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null && args.Length == 1) m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return null;
            try
            {
                var r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
                if (r is IEnumerator e && m.ReturnType == typeof(IEnumerator) && (name == "Start" || name.StartsWith("On"))) return StartCoroutine(mb, e, name);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
        }

        internal static bool Send(GameObject go, string methodName, object value)
        {
            if (go == null || go.destroyed) return false;
            bool any = false;
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed) continue;
                var m = FindMethod(c.GetType(), methodName, 1);
                var m0 = FindMethod(c.GetType(), methodName, 0);
                var target = value == null || m == null ? (m0 ?? m) : m;
                if (target == null) continue;
                any = true;
                try
                {
                    object[] args = target.GetParameters().Length == 0 ? null : new[] { Convert(value, target.GetParameters()[0].ParameterType) };
                    var r = target.Invoke(c, args);
                    if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, methodName);
                }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            }
            return any;
        }

        internal static object Convert(object value, Type to)
        {
            if (value == null || to.IsInstanceOfType(value)) return value;
            try { return to.IsEnum ? Enum.Parse(to, value.ToString()) : System.Convert.ChangeType(value, to, System.Globalization.CultureInfo.InvariantCulture); }
            catch { return value; }
        }

        // ---------------------------------------------------------------- coroutines and invokes

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy && !mb.gameObject.isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine, methodName = methodName };
            co.stack.Push(routine);
            mb.coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in mb.coroutines.Where(which).ToList()) { c.done = true; mb.coroutines.Remove(c); }
        }

        static void Step(Coroutine co)
        {
            co.wait = null; co.endOfFrame = false;
            while (!co.done)
            {
                if (co.stack.Count == 0) { Finish(co); return; }
                var e = co.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                var y = e.Current;
                switch (y)
                {
                    case null: { int f = FrameCount; co.wait = () => FrameCount > f; return; }
                    case WaitForSeconds w: { float at = Time.time + w.seconds; co.wait = () => Time.time >= at - 1e-5f; return; }
                    case WaitForSecondsRealtime w: { float at = Time.realtimeSinceStartup + w.waitTime; co.wait = () => Time.realtimeSinceStartup >= at - 1e-5f; return; }
                    case WaitForEndOfFrame _: co.endOfFrame = true; return;
                    case Coroutine c: co.wait = () => c.done; return;
                    case AsyncOperation op: co.wait = () => op.isDone; return;
                    case IEnumerator inner: co.stack.Push(inner); continue;
                    default: { int f = FrameCount; co.wait = () => FrameCount > f; return; }
                }
            }
        }

        static void Finish(Coroutine co) { co.done = true; co.owner.coroutines.Remove(co); }

        public sealed class Invocation { public string method; public float at, repeat; }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
            => mb.invokes.Add(new Invocation { method = method, at = Time.time + time, repeat = repeat });

        // ---------------------------------------------------------------- the frame

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            // Game time moves by the fixed FrameStep each frame whatever the real elapsed time,
            // unlike Unity, where Time.deltaTime follows the real length of each frame.
            Time.Advance(FrameStep);
            FrameCount++;
            List<Action> todo;
            lock (later) { todo = later.ToList(); later.Clear(); }
            foreach (var a in todo) { try { a(); } catch (Exception ex) { Debug.LogException(ex); } }

            SceneManagement.SceneManager.Pump();

            foreach (var mb in Behaviours()) if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            // FixedUpdate is called exactly once per frame here, with no separate physics step,
            // unlike Unity, which calls it zero or more times a frame to keep pace with the fixed
            // timestep.
            foreach (var mb in Running()) if (mb.started) Call(mb, "FixedUpdate");
            foreach (var mb in Running()) if (mb.started) Call(mb, "Update");

            foreach (var mb in Behaviours())
            {
                if (mb.destroyed) continue;
                foreach (var inv in mb.invokes.ToList())
                {
                    if (Time.time + 1e-5f < inv.at || !mb.invokes.Contains(inv)) continue;
                    if (inv.repeat > 0) inv.at += inv.repeat; else mb.invokes.Remove(inv);
                    Call(mb, inv.method);
                }
                foreach (var co in mb.coroutines.ToList())
                    if (!co.done && !co.endOfFrame && co.wait != null && co.wait() && mb.gameObject.activeInHierarchy) Step(co);
            }

            foreach (var mb in Running()) if (mb.started) Call(mb, "LateUpdate");
            try { OnFrame?.Invoke(); } catch (Exception ex) { Debug.LogException(ex); }
            try { BeforeOnGUI?.Invoke(); } catch (Exception ex) { Debug.LogException(ex); }
            // OnGUI is called once per frame here, unlike Unity, which calls it once for each GUI
            // event, so at least for layout and repaint and again for input events.
            foreach (var mb in Running()) if (mb.started && FindMethod(mb.GetType(), "OnGUI", 0) != null) Call(mb, "OnGUI");
            foreach (var mb in Behaviours())
                foreach (var co in mb.coroutines.ToList()) if (!co.done && co.endOfFrame) Step(co);

            foreach (var (obj, at) in pendingDestroy.ToList())
                if (Time.time + 1e-5f >= at) { pendingDestroy.Remove((obj, at)); DestroyNow(obj); }
            PlayerPrefs.FlushIfDirty();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds) { int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 1e-4)); for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        static List<MonoBehaviour> Behaviours() => objects.ToList().Where(g => !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(m => !m.destroyed).ToList();
        static IEnumerable<MonoBehaviour> Running() { foreach (var m in Behaviours()) if (m.isActiveAndEnabled) yield return m; }

        /// <summary>Sends a message to every running behaviour (OnApplicationPause, OnApplicationQuit, ...).</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in Behaviours()) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, message, args);
            PlayerPrefs.FlushIfDirty();
        }

        // ---------------------------------------------------------------- destroy

        internal static void ScheduleDestroy(Object obj, float t) => pendingDestroy.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var ch in go.transform.children.ToList()) DestroyNow(ch.gameObject);
                bool wasActive = go.activeInHierarchy;
                foreach (var c in go.components.ToList()) DestroyComponent(c, wasActive);
                go.transform.parentValue?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c) { DestroyComponent(c, c.gameObject.activeInHierarchy); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool wasActive)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                mb.coroutines.Clear(); mb.invokes.Clear();
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            else if (c is Behaviour b && wasActive && b.enabledValue) b.OnEngineDisable();
            c.destroyed = true;
        }

        /// <summary>Unloads the scene's objects (not those kept with DontDestroyOnLoad) and builds the named scene.</summary>
        internal static void LoadSceneNow(string name)
        {
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList()) DestroyNow(g);
            activeScene = name;
            if (sceneBuilders.TryGetValue(name, out var build)) build();
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            Broadcast("OnLevelWasLoaded", SceneManagement.SceneManager.GetActiveScene().buildIndex);
        }

        // ---------------------------------------------------------------- instantiate

        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? at)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            var root = CloneTree(srcGo, map, made);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc && !(sc is Transform)) Serialization.CopyFields(sc, pair.Value, map);
            if (parent != null)
            {
                root.transform.parentValue = parent; parent.children.Add(root.transform);
                if (worldStays && at == null) { root.transform.position = srcGo.transform.position; root.transform.rotation = srcGo.transform.rotation; }
            }
            if (at != null) { root.transform.position = at.Value.pos; root.transform.rotation = at.Value.rot; }
            foreach (var g in made) Register(g);
            foreach (var c in Ordered(root).ToList()) if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelfValue, isPlaceholder = src.isPlaceholder };
            made.Add(go);
            if (src.transform is RectTransform srt) { EnsureRect(go); ((RectTransform)go.transform).CopyRectFrom(srt); }
            go.transform.CopyLocalFrom(src.transform);
            map[src] = go; map[src.transform] = go.transform;
            foreach (var c in src.components.Skip(1))
            {
                if (c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go); go.components.Add(nc); map[c] = nc;
                if (c is Behaviour b) ((Behaviour)nc).enabledValue = b.enabledValue;
            }
            foreach (var ch in src.transform.children.ToList())
            {
                if (ch.destroyed) continue;
                var cg = CloneTree(ch.gameObject, map, made);
                cg.transform.parentValue = go.transform; go.transform.children.Add(cg.transform);
            }
            go.isAsset = false;
            return go;
        }
    }

    public partial class Behaviour
    {
        /// <summary>Engine-side components (not scripts) hear of being switched on or off here.</summary>
        internal protected virtual void OnEngineEnable() { }
        internal protected virtual void OnEngineDisable() { }
    }
}
