// Stand-in for Unity's renderers (UnityEngine.Renderer, SpriteRenderer, MeshRenderer, LineRenderer, TextMesh): they keep what they would draw and report world bounds; nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        bool on = true;
        Material shared, instance;
        public bool enabled { get => on; set => on = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        /// <summary>Seen when switched on and in the active scene (no culling here).</summary>
        public bool isVisible => on && gameObject != null && gameObject.activeInHierarchy;
        public Material sharedMaterial { get => shared; set { shared = value; instance = null; } }
        /// <summary>This renderer's own copy of its material, made on first use, as Unity does.</summary>
        public Material material
        {
            get { if (instance == null) { instance = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material { name = "Default-Material (Instance)" }; shared = instance; } return instance; }
            set { instance = value; shared = value; }
        }
        /// <summary>
        /// Only one material is held: setting an array keeps its first entry and reading gives at
        /// most one, while a Unity renderer keeps one material per slot.
        /// </summary>
        public Material[] sharedMaterials { get => shared != null ? new[] { shared } : Array.Empty<Material>(); set => sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        public Material[] materials { get => new[] { material }; set => material = value != null && value.Length > 0 ? value[0] : null; }

        /// <summary>The world-space box around what it draws.</summary>
        public Bounds bounds
        {
            get
            {
                var local = LocalBounds();
                var min = local.min; var max = local.max;
                var b = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
                return b;
            }
        }
        /// <summary>
        /// A renderer with no TextMesh beside it reports a zero-size box at its transform's origin
        /// here, whereas a Unity MeshRenderer takes its bounds from its mesh.
        /// </summary>
        internal virtual Bounds LocalBounds()
        {
            var tm = GetComponent<TextMesh>();
            return tm != null ? tm.LocalBounds() : new Bounds(Vector3.zero, Vector3.zero);
        }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        internal override Bounds LocalBounds()
        {
            if (sprite == null) return new Bounds(Vector3.zero, Vector3.zero);
            float ppu = sprite.pixelsPerUnit <= 0 ? 100 : sprite.pixelsPerUnit;
            var size = new Vector3(sprite.rect.width / ppu, sprite.rect.height / ppu, 0);
            // the pivot (in pixels from the sprite's lower left) sits at the transform's origin
            var center = new Vector3(sprite.rect.width / 2 - sprite.pivot.x, sprite.rect.height / 2 - sprite.pivot.y, 0) / ppu;
            if (flipX) center.x = -center.x;
            if (flipY) center.y = -center.y;
            return new Bounds(center, size);
        }
    }

    public partial class LineRenderer : Renderer
    {
        Vector3[] points = Array.Empty<Vector3>();
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount { get => points.Length; set => Array.Resize(ref points, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
        /// <summary>
        /// This replaces the whole point list, so positionCount becomes the array's length; Unity's
        /// SetPositions instead fills the slots already set by positionCount and leaves the count
        /// unchanged.
        /// </summary>
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
        internal override Bounds LocalBounds()
        {
            if (points.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            var pts = useWorldSpace ? points.Select(p => transform.InverseTransformPoint(p)).ToArray() : points;
            var b = new Bounds(pts[0], Vector3.zero);
            foreach (var p in pts) b.Encapsulate(p);
            return b;
        }
    }

    /// <summary>
    /// 3D text. Its size is measured, not drawn: a line is characterSize x fontSize/10 units high (font size 0 is
    /// the font's 13) and a character half as wide.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public sealed partial class TextMesh : Component
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
        public Color color { get; set; } = Color.white;
        public float characterSize { get; set; } = 1f;
        public int fontSize { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public bool richText { get; set; } = true;

        internal Bounds LocalBounds()
        {
            var lines = value.Split('\n');
            float lineH = characterSize * (fontSize == 0 ? 13 : fontSize) * 0.1f;
            float w = lines.Max(l => l.Length) * lineH * 0.5f;
            float h = lineH * (1 + (lines.Length - 1) * lineSpacing);
            int a = (int)anchor;
            float cx = (a % 3 == 0) ? w / 2 : (a % 3 == 1) ? 0 : -w / 2;
            float cy = (a / 3 == 0) ? -h / 2 : (a / 3 == 1) ? 0 : h / 2;
            return new Bounds(new Vector3(cx, cy, 0), new Vector3(w, h, 0));
        }
        public override string ToString() => name + " \"" + value + "\"";
    }
}
