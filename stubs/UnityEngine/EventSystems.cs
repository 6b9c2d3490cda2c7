// Stand-in for Unity's UI event system (UnityEngine.EventSystems): the EventSystem, pointer events, handler interfaces and ExecuteEvents; the start delivers taps and drags through EventSystem.Tap/Drag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
        public bool IsDestroyed() => this == null;
    }

    public partial class BaseEventData
    {
        readonly EventSystem system;
        public BaseEventData(EventSystem eventSystem) { system = eventSystem; }
        public bool used { get; private set; }
        public void Use() => used = true;
        public void Reset() => used = false;
        public GameObject selectedObject { get => system?.currentSelectedGameObject; set => system?.SetSelectedGameObject(value); }
    }

    public partial class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public static partial class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>
        /// Event data of the wrong type becomes null here and reaches the handler as null. Unity
        /// instead throws an ArgumentException when that cast fails.
        /// </summary>
        static T Pointer<T>(BaseEventData d) where T : BaseEventData => d as T;
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(Pointer<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(Pointer<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(Pointer<PointerEventData>(d));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(Pointer<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(Pointer<PointerEventData>(d));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(Pointer<PointerEventData>(d));

        static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return new List<T>();
            return target.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
        }

        /// <summary>Sends the event to every enabled handler on the target; true if there was one.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var hs = Handlers<T>(target);
            foreach (var h in hs)
            {
                try { functor(h, eventData); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
            return hs.Count > 0;
        }

        /// <summary>Sends the event to the nearest object, from the target upwards, that handles it; returns that object.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            var handler = GetEventHandler<T>(root);
            if (handler != null) Execute(handler, eventData, callbackFunction);
            return handler;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }

    public partial class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem overrideCurrent;
        GameObject selected;

        /// <summary>The running event system: the first enabled one.</summary>
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                if (overrideCurrent != null && overrideCurrent.isActiveAndEnabled) return overrideCurrent;
                return systems.FirstOrDefault(s => s.isActiveAndEnabled);
            }
            set => overrideCurrent = value;
        }

        public bool sendNavigationEvents { get; set; } = true;
        public int pixelDragThreshold { get; set; } = 10;
        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject => selected;
        /// <summary>
        /// This is always false in this stub. In Unity it is true while SetSelectedGameObject is
        /// running.
        /// </summary>
        public bool alreadySelecting => false;
        /// <summary>
        /// This only stores the object. Unlike Unity, no deselect event goes to the old selection
        /// and no select event goes to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject go) => selected = go;
        /// <summary>
        /// The pointer data is ignored, and as in the overload above, no select or deselect events
        /// are sent.
        /// </summary>
        public void SetSelectedGameObject(GameObject go, BaseEventData pointer) => selected = go;

        /// <summary>True while the last pointer fed through Tap/Drag is over a UI object.</summary>
        public bool IsPointerOverGameObject() => pointerOver != null && pointerOver.activeInHierarchy;
        /// <summary>
        /// The pointer id is ignored, so this gives the same answer as the overload without it.
        /// Unity instead asks the current input module about that particular pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();
        GameObject pointerOver;

        protected override void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); }

        /// <summary>
        /// Why a UI object can't take a pointer now: null when it can. No running event system (the game switches it
        /// off to block input), an inactive object, or a CanvasGroup above it that blocks raycasts all stop it.
        /// </summary>
        public static string WhyNotReachable(GameObject target)
        {
            if (target == null) return "no such object";
            if (current == null) return "no enabled EventSystem (input is blocked)";
            if (!target.activeInHierarchy) return "object is inactive";
            for (var t = target.transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.blocksRaycasts) return "a CanvasGroup on " + t.name + " blocks raycasts";
                if (g != null && g.enabled && g.ignoreParentGroups) break;
            }
            return null;
        }

        /// <summary>
        /// The start's tap on a UI object at a screen position: pointer down, up and click go, as Unity sends them,
        /// to the nearest handler from the object upwards. Returns the object that took the click, or null.
        /// </summary>
        public static GameObject Tap(GameObject target, Vector2 screenPosition)
        {
            if (WhyNotReachable(target) != null) return null;
            var es = current;
            var data = new PointerEventData(es) { position = screenPosition, pressPosition = screenPosition, clickCount = 1, clickTime = Time.unscaledTime, eligibleForClick = true, pointerEnter = target, rawPointerPress = target };
            es.pointerOver = target;
            var down = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            var press = down ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerPress = press;
            if (down != null) ExecuteEvents.Execute(down, data, ExecuteEvents.pointerUpHandler);
            else ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (click != null && (press == null || press == click)) { ExecuteEvents.Execute(click, data, ExecuteEvents.pointerClickHandler); return click; }
            return null;
        }
        public static GameObject Tap(GameObject target) => Tap(target, Vector2.zero);

        /// <summary>
        /// The start's drag across a UI object, in screen pixels, over the given steps: begin drag, drag with the
        /// deltas, end drag, sent to the nearest drag handler from the object upwards. Returns that object, or null.
        /// </summary>
        public static GameObject Drag(GameObject target, Vector2 from, Vector2 to, int steps = 5)
        {
            if (WhyNotReachable(target) != null) return null;
            var es = current;
            var handler = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            if (handler == null) return null;
            var data = new PointerEventData(es) { position = from, pressPosition = from, pointerDrag = handler, pointerPress = target, pointerEnter = target, dragging = true };
            es.pointerOver = target;
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(handler, data, ExecuteEvents.beginDragHandler);
            steps = Math.Max(1, steps);
            var last = from;
            for (int i = 1; i <= steps; i++)
            {
                var p = Vector2.Lerp(from, to, i / (float)steps);
                data.delta = p - last; data.position = p; last = p;
                ExecuteEvents.Execute(handler, data, ExecuteEvents.dragHandler);
            }
            data.dragging = false;
            ExecuteEvents.Execute(handler, data, ExecuteEvents.endDragHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            return handler;
        }
    }
}
