// Stand-in for Unity's 2D physics queries (UnityEngine.Physics2D, Collider2D, BoxCollider2D, CircleCollider2D, RaycastHit2D, LayerMask) and the 3D Rigidbody: rays and points tested against the colliders of active objects at their world places.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial struct LayerMask
    {
        /// <summary>Layer names: Unity's built-in ones; the start may name the project's (8 and up).</summary>
        public static readonly string[] Names = new string[32];
        static LayerMask() { Names[0] = "Default"; Names[1] = "TransparentFX"; Names[2] = "Ignore Raycast"; Names[4] = "Water"; Names[5] = "UI"; }

        int mask;
        public int value { get => mask; set => mask = value; }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? Names[layer] ?? "" : "";
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public partial struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 centroid { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public partial class Rigidbody2D : Component
    {
        /// <summary>
        /// These values, like those of Rigidbody below, are only stored: nothing simulates the
        /// body, so no velocity moves the object and no gravity acts, unlike Unity.
        /// </summary>
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;
    }

    public partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }

    public abstract partial class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>Where a segment from a to b (world) first meets the collider, as a fraction of it; null if it misses.</summary>
        internal abstract float? Enter(Vector2 a, Vector2 b);
        internal abstract Bounds WorldBounds();
        public Bounds bounds => WorldBounds();
        public bool OverlapPoint(Vector2 point) => Enter(point, point) != null;

        // a world point in the collider's local space (z taken at the collider, as 2D physics ignores depth)
        internal Vector2 Local(Vector2 p) => transform.InverseTransformPoint(new Vector3(p.x, p.y, transform.position.z));
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }

        internal override float? Enter(Vector2 a, Vector2 b)
        {
            Vector2 la = Local(a), lb = Local(b);
            var half = new Vector2(Math.Abs(size.x) / 2 + edgeRadius, Math.Abs(size.y) / 2 + edgeRadius);
            float t0 = 0, t1 = 1;
            for (int axis = 0; axis < 2; axis++)
            {
                float lo = offset[axis] - half[axis], hi = offset[axis] + half[axis];
                float s = la[axis], d = lb[axis] - la[axis];
                if (Math.Abs(d) < 1e-9f) { if (s < lo || s > hi) return null; continue; }
                float u0 = (lo - s) / d, u1 = (hi - s) / d;
                if (u0 > u1) (u0, u1) = (u1, u0);
                t0 = Math.Max(t0, u0); t1 = Math.Min(t1, u1);
                if (t0 > t1) return null;
            }
            return t0;
        }

        internal override Bounds WorldBounds()
        {
            var b = new Bounds(transform.TransformPoint(offset), Vector3.zero);
            for (int i = 0; i < 4; i++)
                b.Encapsulate(transform.TransformPoint(new Vector3(offset.x + ((i & 1) == 0 ? -size.x : size.x) / 2, offset.y + ((i & 2) == 0 ? -size.y : size.y) / 2, 0)));
            return b;
        }
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        Vector2 Center => transform.TransformPoint(offset);
        float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

        internal override float? Enter(Vector2 a, Vector2 b)
        {
            var c = Center; float r = WorldRadius;
            var d = b - a; var f = a - c;
            if (f.sqrMagnitude <= r * r) return 0;
            float A = Vector2.Dot(d, d), B = 2 * Vector2.Dot(f, d), C = f.sqrMagnitude - r * r;
            if (A < 1e-12f) return null;
            float disc = B * B - 4 * A * C;
            if (disc < 0) return null;
            float t = (-B - (float)Math.Sqrt(disc)) / (2 * A);
            return t >= 0 && t <= 1 ? t : (float?)null;
        }

        internal override Bounds WorldBounds() { float r = WorldRadius; return new Bounds(Center, new Vector3(2 * r, 2 * r, 0)); }
    }

    /// <summary>Queries over the enabled 2D colliders of active objects, at their current world places.</summary>
    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        public static bool queriesStartInColliders { get; set; } = true;
        public static bool queriesHitTriggers { get; set; } = true;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => Raycast(origin, direction, distance, layerMask, float.NegativeInfinity, float.PositiveInfinity);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth) => Raycast(origin, direction, distance, layerMask, minDepth, float.PositiveInfinity);
        /// <summary>The nearest collider along the ray; a zero direction tests the origin point alone.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            var all = RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : default;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var dir = direction.sqrMagnitude < 1e-12f ? Vector2.zero : direction.normalized;
            // An infinite or very long ray is cut to a million units, so hits farther out are
            // missed and distance and fraction are taken against that length; Unity's ray has no
            // such cap.
            if (float.IsInfinity(distance) || distance > 1e6f) distance = 1e6f;
            if (distance < 0) distance = 0;
            var end = origin + dir * distance;
            var hits = new List<(RaycastHit2D hit, float z, int order)>();
            int order = 0;
            foreach (var c in Colliders(layerMask, minDepth, maxDepth))
            {
                order++;
                float? t = c.Enter(origin, end);
                if (t == null || (!queriesStartInColliders && t.Value == 0 && c.OverlapPoint(origin))) continue;
                var p = origin + (end - origin) * t.Value;
                // The normal is always the ray direction reversed (zero for a zero direction), not
                // the surface normal at the hit point that Unity reports.
                hits.Add((new RaycastHit2D { collider = c, point = p, centroid = p, distance = distance * t.Value, fraction = t.Value, normal = -dir }, c.transform.position.z, order));
            }
            // nearest first; at equal distance the lowest z (nearest the camera), then the one later in the scene
            return hits.OrderBy(h => h.hit.distance).ThenBy(h => h.z).ThenByDescending(h => h.order).Select(h => h.hit).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point) => OverlapPoint(point, DefaultRaycastLayers);
        /// <summary>
        /// This goes through RaycastAll, so turning queriesStartInColliders off makes it find
        /// nothing, whereas Unity's OverlapPoint ignores that setting.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) => Raycast(point, Vector2.zero, 0, layerMask).collider;

        static IEnumerable<Collider2D> Colliders(int layerMask, float minDepth, float maxDepth)
        {
            foreach (Collider2D c in Engine.FindObjects(typeof(Collider2D), false).ToList())
            {
                if (!c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !queriesHitTriggers) continue;
                float z = c.transform.position.z;
                if (z < minDepth || z > maxDepth) continue;
                yield return c;
            }
        }
    }
}
