// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, behaviours and the transform tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public partial class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objectName = "";
        public HideFlags hideFlags { get; set; }

        public virtual string name { get => objectName; set => objectName = value ?? ""; }
        public int GetInstanceID() => instanceId;
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// The allowDestroyingAssets flag is ignored in this stub. Unity refuses to destroy an
        /// asset with DestroyImmediate unless this flag is true, and logs an error instead.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        public static void DestroyObject(Object obj) => Destroy(obj);
        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);
        /// <summary>
        /// Unity's DontDestroyOnLoad works only on root objects (or components on them) and warns
        /// otherwise. This stub instead marks the root of whatever hierarchy the target sits in, so
        /// that whole tree is kept.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original) => Engine.Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Engine.Clone(original, parent, instantiateInWorldSpace, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, true, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Clone(original, parent, true, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, true, (position, rotation));

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type, false).ToArray();
    }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;
        internal bool isAsset;
        internal bool isPlaceholder;
        /// <summary>
        /// Any string is accepted as a tag here. In Unity, setting a tag that is not defined in the
        /// tag manager throws.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here. Unity only accepts layers 0 to 31 and logs an error
        /// for others.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            var tr = new Transform();
            tr.Attach(this);
            components.Add(tr);
            if (!asset) Engine.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && !isAsset && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        /// <summary>
        /// Every game object reports the active scene here. Unity returns the scene the object
        /// actually belongs to, which can differ when several scenes are loaded.
        /// </summary>
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            var before = Engine.ActiveSnapshot(this);
            activeSelfValue = value;
            Engine.ActivationChanged(this, before);
        }
        public void SetActiveRecursively(bool value) { SetActive(value); foreach (Transform c in transform) c.gameObject.SetActiveRecursively(value); }
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type, true);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type));
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type, false).FirstOrDefault();
        public Component GetComponentInChildren(Type type, bool includeInactive) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeSelfValue) return;
            list.AddRange(go.GetComponents(type));
            foreach (var c in go.transform.children.ToArray()) Collect(c.gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
        public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInParent(Type type) => GetComponentsInParent(type, false).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents(type));
            return list.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (var t = transform; t != null; t = t.parent) any |= Engine.Send(t.gameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver");
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = Broadcast(this, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver");
        }
        static bool Broadcast(GameObject go, string m, object p)
        {
            if (!go.activeInHierarchy) return false;
            bool any = Engine.Send(go, m, p);
            foreach (var c in go.transform.children.ToArray()) any |= Broadcast(c.gameObject, m, p);
            return any;
        }

        public static GameObject Find(string name) => Engine.Find(name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        /// <summary>
        /// The primitive here is only a named game object with a transform. Unity's CreatePrimitive
        /// also adds a mesh filter, a mesh renderer and a matching collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());
    }

    public partial class Component : Object
    {
        internal GameObject owner;
        internal void Attach(GameObject go) { owner = go; }
        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string t) => owner.tag == t;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public Component GetComponent(string type) => owner.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public Component[] GetComponents(Type type) => owner.GetComponents(type);
        public void GetComponents<T>(List<T> results) => owner.GetComponents(results);
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => owner.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => owner.GetComponentsInChildren(includeInactive, results);
        public void GetComponentsInChildren<T>(List<T> results) => owner.GetComponentsInChildren(results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => owner.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => owner.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type) => owner.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>() => owner.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => owner.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.SendMessageUpwards(methodName, value, options);
        public void BroadcastMessage(string methodName) => owner.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => owner.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => owner.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => owner.BroadcastMessage(methodName, options);
    }

    public partial class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                bool wasRunning = isActiveAndEnabled;
                enabledValue = value;
                Engine.EnabledChanged(this, wasRunning);
            }
        }
        public bool isActiveAndEnabled => enabledValue && owner != null && owner.activeInHierarchy && !destroyed;
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();
        public bool useGUILayout { get; set; } = true;
        public bool runInEditMode { get; set; }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Engine.FindMethod(GetType(), methodName, 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var args = m.GetParameters().Length == 0 ? null : new[] { value };
            var e = m.Invoke(this, args) as IEnumerator;
            return e == null ? null : Engine.StartCoroutine(this, e, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);
        public bool IsInvoking() => invokes.Count > 0;
        public bool IsInvoking(string methodName) => invokes.Any(i => i.method == methodName);
    }

    public partial class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero, localScl = Vector3.one;
        Quaternion localRot = Quaternion.identity;
        Vector3? localEulerHint;
        public bool hasChanged { get; set; }

        public Transform parent
        {
            get => parentValue;
            set => SetParent(value, true);
        }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            var before = Engine.ActiveSnapshot(gameObject);
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
            }
            Engine.ActivationChanged(gameObject, before);
            hasChanged = true;
        }

        public Vector3 localPosition { get => localPos; set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get => localRot; set { localRot = value; localEulerHint = null; hasChanged = true; } }
        public Vector3 localScale { get => localScl; set { localScl = value; hasChanged = true; } }
        public Vector3 localEulerAngles
        {
            get => localEulerHint ?? localRot.eulerAngles;
            set { localRot = Quaternion.Euler(value); localEulerHint = value; hasChanged = true; }
        }
        public Vector3 position
        {
            get => parentValue == null ? localPos : parentValue.TransformPoint(localPos);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentValue == null ? localRot : parentValue.rotation * localRot;
            set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }
        public Vector3 eulerAngles
        {
            get => parentValue == null ? localEulerAngles : rotation.eulerAngles;
            set { if (parentValue == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
        }
        public Vector3 lossyScale => parentValue == null ? localScl : Vector3.Scale(parentValue.lossyScale, localScl);
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPos + localRot * Vector3.Scale(localScl, p);
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            var q = parentValue == null ? w : parentValue.InverseTransformPoint(w);
            q = Quaternion.Inverse(localRot) * (q - localPos);
            return new Vector3(localScl.x == 0 ? 0 : q.x / localScl.x, localScl.y == 0 ? 0 : q.y / localScl.y, localScl.z == 0 ? 0 : q.z / localScl.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => rotation * Vector3.Scale(lossyScale, v);

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : TransformDirection(t); }
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 t, Transform relativeTo) { position += relativeTo != null ? relativeTo.TransformDirection(t) : t; }
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) { var hint = localEulerHint; localRotation = localRot * q; if (hint.HasValue && euler.x == 0 && euler.y == 0 && hint.Value.x == 0 && hint.Value.y == 0) localEulerHint = hint.Value + euler; }
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo) { var q = Quaternion.AngleAxis(angle, axis); if (relativeTo == Space.Self) localRotation = localRot * q; else rotation = q * rotation; }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, worldUp); }
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform root { get { var t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                cur = cur.children.FirstOrDefault(c => !c.destroyed && c.name == part);
                if (cur == null) return null;
            }
            return cur;
        }
        public Transform FindChild(string n) => Find(n);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentValue) if (t == p) return true; return false; }
        public int GetSiblingIndex() => parentValue == null ? Engine.RootIndex(this) : parentValue.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place in this stub, since only children of a parent are
            // reordered. Unity also reorders root objects within their scene.
            if (parentValue == null) return;
            var l = parentValue.children; l.Remove(this); l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
        public IEnumerator GetEnumerator() => children.Where(c => !c.destroyed).ToList().GetEnumerator();

        internal void CopyLocalFrom(Transform o) { localPos = o.localPos; localRot = o.localRot; localScl = o.localScl; localEulerHint = o.localEulerHint; }
    }

    public enum Space { World = 0, Self = 1 }

    /// <summary>A UI transform: anchored position is the local position; size and pivot give the rect.</summary>
    public partial class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        public Vector2 offsetMin { get => anchoredPosition - Vector2.Scale(sizeDelta, pivot); set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); } }
        public Vector2 offsetMax { get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); } }
        /// <summary>
        /// The rect here comes from sizeDelta and pivot alone. Unity adds the parent's size times
        /// (anchorMax - anchorMin), so the two agree only when the anchors coincide.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        /// <summary>
        /// sizeDelta is set straight to the size here. Unity subtracts the anchored span of the
        /// parent's rect first, so the results match only for coinciding anchors.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size) { var s = sizeDelta; s[(int)axis] = size; sizeDelta = s; }
        /// <summary>
        /// Only the size is applied here, and the inset is ignored. Unity also moves the anchors to
        /// the given parent edge and places the rect the inset away from it.
        /// </summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size) => SetSizeWithCurrentAnchors(edge <= Edge.Right ? Axis.Horizontal : Axis.Vertical, size);
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax); corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void ForceUpdateRectTransforms() { }
        internal void CopyRectFrom(RectTransform o) { sizeDelta = o.sizeDelta; anchorMin = o.anchorMin; anchorMax = o.anchorMax; pivot = o.pivot; }
    }
}
