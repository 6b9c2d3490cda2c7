// Stand-in for DOTween (DG.Tweening): the shortcut tweens of transforms and UI (DOMove, DORotate, DOPath, DOFillAmount, ...).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    /// <summary>A tween of a T1 value through T2 start/end values (the shape DOTween's shortcuts return).</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore() { }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
    public struct QuaternionOptions { }
    public struct FloatOptions { }
    public struct PathOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>The waypoints of a DOPath tween (the start position first), walked at constant speed.</summary>
    public class Path
    {
        readonly Vector3[] wps;
        readonly PathType type;
        readonly int subdivisions;
        float[] lengths;   // cumulative length at each sample
        Vector3[] samples;

        internal Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            wps = waypoints;
            subdivisions = Math.Max(1, subdivisionsXSegment);
        }

        Vector3 Raw(float perc)
        {
            int n = wps.Length - 1;
            if (n <= 0) return wps[0];
            if (perc <= 0) return wps[0];
            if (perc >= 1) return wps[n];
            int i = Math.Min((int)Math.Floor(perc * n), n - 1);
            float u = perc * n - i;
            if (type == PathType.Linear) return Vector3.LerpUnclamped(wps[i], wps[i + 1], u);
            Vector3 p0 = i == 0 ? wps[0] + (wps[0] - wps[1]) : wps[i - 1];
            Vector3 p1 = wps[i], p2 = wps[i + 1];
            Vector3 p3 = i + 2 > n ? wps[n] + (wps[n] - wps[n - 1]) : wps[i + 2];
            return 0.5f * ((-p0 + 3f * p1 - 3f * p2 + p3) * (u * u * u) + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (-p0 + p2) * u + 2f * p1);
        }

        void Measure()
        {
            int count = Math.Max(1, (wps.Length - 1) * subdivisions);
            samples = new Vector3[count + 1];
            lengths = new float[count + 1];
            for (int i = 0; i <= count; i++)
            {
                samples[i] = Raw((float)i / count);
                if (i > 0) lengths[i] = lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
            }
        }

        /// <summary>The point at this share of the path's length.</summary>
        internal Vector3 GetPoint(float perc)
        {
            if (perc <= 0) return wps[0];
            if (perc >= 1) return wps[wps.Length - 1];
            if (lengths == null) Measure();
            float total = lengths[lengths.Length - 1];
            if (total <= 0) return wps[0];
            float want = perc * total;
            int k = Array.BinarySearch(lengths, want);
            if (k < 0) k = ~k;
            if (k <= 0) return samples[0];
            float seg = lengths[k] - lengths[k - 1];
            float f = seg > 0 ? (want - lengths[k - 1]) / seg : 0;
            float pa = (float)(k - 1) / (lengths.Length - 1), pb = (float)k / (lengths.Length - 1);
            return Raw(pa + (pb - pa) * f);
        }
    }
}

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>A Vector3 tween between a getter and a setter; axis 0/1/2 limits it to x, y or z.</summary>
        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector3To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration, int axis = -1)
        {
            var t = new TweenerCore<Vector3, Vector3, VectorOptions> { target = target, duration = duration };
            Vector3 start = default, change = default;
            t.startup = () =>
            {
                Vector3 cur = get(), end = t.isRelative ? cur + endValue : endValue;
                if (t.isFrom) { start = end; change = cur - end; }
                else { start = cur; change = end - cur; }
            };
            t.apply = e =>
            {
                Vector3 v = start + change * (t.IncrementalOffset + e);
                if (axis >= 0) { var cur = get(); cur[axis] = v[axis]; v = cur; }
                set(v);
            };
            TweenManager.Add(t);
            return t;
        }

        internal static TweenerCore<float, float, FloatOptions> FloatTo(object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            var t = new TweenerCore<float, float, FloatOptions> { target = target, duration = duration };
            float start = 0, change = 0;
            t.startup = () =>
            {
                float cur = get(), end = t.isRelative ? cur + endValue : endValue;
                if (t.isFrom) { start = end; change = cur - end; }
                else { start = cur; change = end - cur; }
            };
            t.apply = e => set(start + change * (t.IncrementalOffset + e));
            TweenManager.Add(t);
            return t;
        }

        internal static TweenerCore<Color, Color, ColorOptions> ColorTo(object target, Func<Color> get, Action<Color> set, Color endValue, float duration, bool alphaOnly)
        {
            var t = new TweenerCore<Color, Color, ColorOptions> { target = target, duration = duration };
            Color start = default, end = default;
            t.startup = () =>
            {
                Color cur = get(), e = alphaOnly ? new Color(cur.r, cur.g, cur.b, endValue.a) : endValue;
                if (t.isFrom) { start = e; end = cur; } else { start = cur; end = e; }
            };
            t.apply = k =>
            {
                Color v = new Color(start.r + (end.r - start.r) * k, start.g + (end.g - start.g) * k, start.b + (end.b - start.b) * k, start.a + (end.a - start.a) * k);
                if (alphaOnly) { var cur = get(); cur.a = v.a; v = cur; }
                set(v);
            };
            TweenManager.Add(t);
            return t;
        }

        internal static TweenerCore<Quaternion, Vector3, QuaternionOptions> RotationTo(object target, Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue, float duration, RotateMode mode)
        {
            var t = new TweenerCore<Quaternion, Vector3, QuaternionOptions> { target = target, duration = duration };
            Vector3 start = default, change = default;
            t.startup = () =>
            {
                Vector3 cur = get().eulerAngles;
                bool add = t.isRelative || mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd;
                Vector3 end = add ? cur + endValue : endValue;
                Vector3 from = cur, to = end;
                if (t.isFrom) { from = end; to = cur; }
                start = from; change = to - from;
                if (mode == RotateMode.Fast && !add)
                    for (int i = 0; i < 3; i++)
                    {
                        float d = change[i] % 360f;
                        if (d > 180) d -= 360; else if (d < -180) d += 360;
                        change[i] = d;
                    }
            };
            t.apply = e => set(Quaternion.Euler(start + change * (t.IncrementalOffset + e)));
            TweenManager.Add(t);
            return t;
        }

        /// <summary>
        /// The snapping argument is ignored in this stub, unlike DOTween, which rounds the tweened
        /// values to whole numbers when it is true; DOLocalMove, DOLocalMoveY and DOAnchorPosX
        /// ignore it the same way.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Vector3To(target, () => target.position, v => target.position = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Vector3To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Vector3To(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0, endValue, 0), duration, 1);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => Vector3To(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => RotationTo(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => RotationTo(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);

        /// <summary>Moves along the waypoints, starting from the current position, at constant speed.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var t = new TweenerCore<Vector3, Path, PathOptions> { target = target, duration = duration };
            Path p = null;
            t.startup = () =>
            {
                var wps = new Vector3[path.Length + 1];
                wps[0] = target.position;
                Array.Copy(path, 0, wps, 1, path.Length);
                p = new Path(pathType, wps, pathType == PathType.Linear ? 1 : resolution);
            };
            t.apply = e => target.position = p.GetPoint(e);
            TweenManager.Add(t);
            return t;
        }
    }

    /// <summary>The UI shortcuts (DOTween's UI module).</summary>
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            if (endValue > 1) endValue = 1; else if (endValue < 0) endValue = 0;
            return ShortcutExtensions.FloatTo(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
            => ShortcutExtensions.ColorTo(target, () => target.color, v => target.color = v, new Color(0, 0, 0, endValue), duration, true);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            var t = new TweenerCore<Vector2, Vector2, VectorOptions> { target = target, duration = duration };
            float start = 0, change = 0;
            t.startup = () =>
            {
                float cur = target.anchoredPosition.x, end = t.isRelative ? cur + endValue : endValue;
                if (t.isFrom) { start = end; change = cur - end; } else { start = cur; change = end - cur; }
            };
            t.apply = e => { var v = target.anchoredPosition; v.x = start + change * (t.IncrementalOffset + e); target.anchoredPosition = v; };
            TweenManager.Add(t);
            return t;
        }

        /// <summary>
        /// DOAnchorPos3D is internal in this stub and takes no snapping argument, whereas DOTween's
        /// UI module makes it public with an optional snapping flag, so code outside this assembly
        /// can't call it here.
        /// </summary>
        internal static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration)
            => ShortcutExtensions.Vector3To(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration);
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct ColorOptions { }
}
