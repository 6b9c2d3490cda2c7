// Stand-in for Unity UI (UnityEngine.UI) and the canvas components: graphics keep their text/sprite/colour, selectables take the event system's clicks, scroll rects and grid layouts move their children; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public float referencePixelsPerUnit { get; set; } = 100;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas { get { var c = this; for (var t = transform.parent; t != null; t = t.parent) { var p = t.GetComponent<Canvas>(); if (p != null) c = p; } return c; } }
        /// <summary>Screen pixels per canvas unit, from the root canvas's CanvasScaler.</summary>
        public float scaleFactor
        {
            // This is read-only here and worked out from the root's scaler on every read, whereas
            // Unity's Canvas.scaleFactor is a settable value that the CanvasScaler writes.
            get
            {
                var root = rootCanvas;
                var scaler = root.GetComponent<UI.CanvasScaler>();
                return scaler != null ? scaler.ComputeScaleFactor() : 1f;
            }
        }
    }

    public sealed partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        /// <summary>Whether the CanvasGroups from t upwards let its selectables be used.</summary>
        internal static bool AllowsInteraction(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.isActiveAndEnabled) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract partial class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public virtual void SetNativeSize() { }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public partial class Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get => value; set => this.value = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMaxSize { get; set; } = 40;
        public int resizeTextMinSize { get; set; } = 10;
        public override string ToString() => name + " \"" + value + "\"";
    }

    public partial class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public bool preserveAspect { get; set; }

        /// <summary>Sizes the rect to the sprite's pixel size, as Unity does.</summary>
        public override void SetNativeSize()
        {
            if (sprite == null || rectTransform == null) return;
            var c = canvas;
            float ppu = sprite.pixelsPerUnit / (c != null ? c.referencePixelsPerUnit : 100f);
            if (ppu <= 0) ppu = 1;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width / ppu, sprite.rect.height / ppu);
        }
    }

    public partial class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        /// <summary>Interactable, and no CanvasGroup above says otherwise.</summary>
        public virtual bool IsInteractable() => interactable && CanvasGroup.AllowsInteraction(transform);
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public partial class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public partial class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public partial class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get => on; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        void Set(bool value, bool notify)
        {
            if (on == value) return;
            on = value;
            if (notify) onValueChanged.Invoke(on);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public partial class InputField : Selectable
    {
        [Serializable] public partial class SubmitEvent : UnityEvent<string> { }
        [Serializable] public partial class OnChangeEvent : UnityEvent<string> { }
        string value = "";
        [NonSerialized] bool focused;
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public int characterLimit { get; set; }
        public bool isFocused => focused;

        /// <summary>Setting the text keeps to the character limit and reports the change, as typing does.</summary>
        public string text
        {
            get => value;
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == this.value) return;
                this.value = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Focus is taken at once here, whereas Unity's InputField only marks itself for
        /// activation, and isFocused becomes true on its next update.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) focused = true; }
        /// <summary>Ends editing: the end-edit listeners get the text.</summary>
        public void DeactivateInputField()
        {
            if (!focused) return;
            focused = false;
            onEndEdit.Invoke(value);
        }
        protected override void OnDisable() => DeactivateInputField();
    }

    public partial class Dropdown : Selectable
    {
        [Serializable]
        public partial class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [Serializable] public partial class DropdownEvent : UnityEvent<int> { }
        int selected;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public Text captionText { get; set; }

        /// <summary>The chosen option's index, kept within the options; a change shows it and is reported.</summary>
        public int value
        {
            get => selected;
            set
            {
                int v = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (v == selected) return;
                selected = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }
        /// <summary>
        /// With no option to show, the caption keeps its old text here, whereas Unity's Dropdown
        /// empties it.
        /// </summary>
        public void RefreshShownValue() { if (captionText != null && selected < options.Count) captionText.text = options[selected].text; }
    }

    /// <summary>Scrolls its content inside the viewport: normalized positions are read off and set on the content's place.</summary>
    public partial class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public partial class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        RectTransform View => viewport != null ? viewport : transform as RectTransform;

        /// <summary>The content's and the viewport's rects in the viewport's space.</summary>
        void Bounds(out Rect view, out Rect cont)
        {
            var v = View;
            view = v.rect;
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            var min = (Vector2)v.InverseTransformPoint(corners[0]);
            var max = min;
            foreach (var c in corners) { var p = (Vector2)v.InverseTransformPoint(c); min = Vector2.Min(min, p); max = Vector2.Max(max, p); }
            cont = new Rect(min, max - min);
        }

        float GetNormalized(int axis)
        {
            if (content == null) return 0;
            Bounds(out var view, out var cont);
            float hidden = cont.size[axis] - view.size[axis];
            if (hidden <= 0) return view.min[axis] > cont.min[axis] ? 1 : 0;
            return (view.min[axis] - cont.min[axis]) / hidden;
        }

        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            Bounds(out var view, out var cont);
            float hidden = cont.size[axis] - view.size[axis];
            float wantMin = view.min[axis] - value * hidden;
            float delta = wantMin - cont.min[axis];
            if (Mathf.Abs(delta) < 1e-4f) return;
            var d = Vector3.zero; d[axis] = delta;
            MoveContent(d);
        }

        /// <summary>Moves the content by an offset given in the viewport's space.</summary>
        void MoveContent(Vector3 viewDelta)
        {
            var v = View;
            var parent = content.parent;
            var w0 = v.TransformPoint(Vector3.zero); var w1 = v.TransformPoint(viewDelta);
            var local = parent != null ? parent.InverseTransformPoint(w1) - parent.InverseTransformPoint(w0) : w1 - w0;
            content.localPosition += local;
            onValueChanged.Invoke(normalizedPosition);
        }

        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
        public void StopMovement() => velocity = Vector2.zero;

        public virtual void OnBeginDrag(PointerEventData eventData) { if (IsActive()) velocity = Vector2.zero; }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null || eventData == null) return;
            var c = GetComponentInParent<Canvas>();
            float scale = c != null ? c.scaleFactor : 1f;
            // The screen delta divided by the canvas scale is taken as the move in viewport units.
            // Unity instead maps the pointer position into the viewport through the event camera,
            // so the two differ for a scaled viewport or a canvas that is not screen-space
            // overlay.
            var d = eventData.delta / (scale <= 0 ? 1 : scale);
            if (!horizontal) d.x = 0;
            if (!vertical) d.y = 0;
            if (d.sqrMagnitude > 0) MoveContent(new Vector3(d.x, d.y, 0));
        }
        /// <summary>Once let go the content settles back within its bounds, as the elastic movement ends up.</summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            // The velocity is zeroed here, so nothing glides after release, whereas Unity's
            // ScrollRect keeps the drag's velocity and, with inertia on, lets the content coast
            // and slow down.
            velocity = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !horizontal : !vertical) continue;
                float n = GetNormalized(axis);
                Bounds(out var view, out var cont);
                if (cont.size[axis] <= view.size[axis]) continue;
                if (n < 0) SetNormalized(0, axis); else if (n > 1) SetNormalized(1, axis);
            }
        }
    }

    public partial class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode { get; set; } = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100;

        /// <summary>Unity's formula: with ScaleWithScreenSize, the log-space blend of the width and height ratios.</summary>
        internal float ComputeScaleFactor()
        {
            // ConstantPhysicalSize also returns the set scaleFactor here, whereas Unity derives
            // that mode's factor from the screen's DPI.
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize || referenceResolution.x <= 0 || referenceResolution.y <= 0) return scaleFactor;
            float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand: return Mathf.Min(w, h);
                case ScreenMatchMode.Shrink: return Mathf.Max(w, h);
                default:
                    float lw = Mathf.Log(w, 2), lh = Mathf.Log(h, 2);
                    return Mathf.Pow(2, Mathf.Lerp(lw, lh, matchWidthOrHeight));
            }
        }
    }

    public partial class GraphicRaycaster : UIBehaviour { }

    public partial class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;
    }

    public partial class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
        public bool useGraphicAlpha { get; set; } = true;
    }

    public partial class Outline : Shadow { }

    public abstract partial class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;
        public RectOffset padding { get; set; } = new RectOffset();
        protected List<RectTransform> Children()
            => transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).OfType<RectTransform>().ToList();
        // Unity lays the UI out after LateUpdate, before drawing
        protected virtual void LateUpdate() => Arrange();
        protected override void OnEnable() => Arrange();
        public abstract void Arrange();
    }

    /// <summary>Places the active children in a grid of cells, as Unity's layout pass does.</summary>
    public partial class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }
        public Corner startCorner { get; set; } = Corner.UpperLeft;
        public Axis startAxis { get; set; } = Axis.Horizontal;
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; } = Vector2.zero;
        public Constraint constraint { get; set; } = Constraint.Flexible;
        public int constraintCount { get => count; set => count = Math.Max(1, value); }
        int count = 2;

        public override void Arrange()
        {
            var rt = transform as RectTransform;
            var kids = Children();
            if (rt == null || kids.Count == 0) return;
            var r = rt.rect;
            float innerW = r.width - padding.horizontal, innerH = r.height - padding.vertical;
            int cols, rows;
            if (constraint == Constraint.FixedColumnCount) { cols = count; rows = (kids.Count + cols - 1) / cols; }
            else if (constraint == Constraint.FixedRowCount) { rows = count; cols = (kids.Count + rows - 1) / rows; }
            else
            {
                cols = cellSize.x + spacing.x <= 0 ? int.MaxValue : Math.Max(1, (int)Math.Floor((innerW + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                rows = cellSize.y + spacing.y <= 0 ? int.MaxValue : Math.Max(1, (int)Math.Floor((innerH + spacing.y + 0.001f) / (cellSize.y + spacing.y)));
                if (startAxis == Axis.Horizontal) { cols = Math.Min(cols, kids.Count); rows = (kids.Count + cols - 1) / cols; }
                else { rows = Math.Min(rows, kids.Count); cols = (kids.Count + rows - 1) / rows; }
            }
            cols = Math.Max(1, Math.Min(cols, kids.Count)); rows = Math.Max(1, Math.Min(rows, kids.Count));
            float blockW = cols * cellSize.x + (cols - 1) * spacing.x, blockH = rows * cellSize.y + (rows - 1) * spacing.y;
            int a = (int)childAlignment;
            float ax = (a % 3) * 0.5f, ay = (a / 3) * 0.5f; // 0 left/top, 0.5 middle, 1 right/bottom
            float left = r.xMin + padding.left + (innerW - blockW) * ax;
            float top = r.yMax - padding.top - (innerH - blockH) * ay;
            for (int i = 0; i < kids.Count; i++)
            {
                int col, row;
                if (startAxis == Axis.Horizontal) { col = i % cols; row = i / cols; } else { row = i % rows; col = i / rows; }
                if (startCorner == Corner.UpperRight || startCorner == Corner.LowerRight) col = cols - 1 - col;
                if (startCorner == Corner.LowerLeft || startCorner == Corner.LowerRight) row = rows - 1 - row;
                var k = kids[i];
                k.anchorMin = k.anchorMax = new Vector2(0, 1);
                k.sizeDelta = cellSize;
                float x = left + col * (cellSize.x + spacing.x) + k.pivot.x * cellSize.x;
                float y = top - row * (cellSize.y + spacing.y) - (1 - k.pivot.y) * cellSize.y;
                k.localPosition = new Vector3(x, y, k.localPosition.z);
            }
        }
    }
}

namespace UnityEngine
{
    [Serializable]
    public partial class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
}
