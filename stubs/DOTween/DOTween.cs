// Stand-in for DOTween (DG.Tweening): tweens driven by the engine stand-in's player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        /// <summary>
        /// DOTween's Flash eases are absent from this stub.
        /// </summary>
        INTERNAL_Zero = 37, INTERNAL_Custom = 38
    }

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    /// <summary>
    /// A tween: after its delay it reads its start value (startup), then each frame moves its value along the
    /// eased time, loops, and fires its callbacks; killed when done unless autoKill is off.
    /// </summary>
    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = DOTween.defaultEaseType;
        internal AnimationCurve customEase;
        internal bool autoKill = true, isPlaying = true, startupDone, startFired, isComplete, active = true;
        internal bool isIndependentUpdate, isFrom, isRelative;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete, onKill;

        internal abstract void Startup();
        internal abstract void Apply(float easedPosition);

        /// <summary>Whole changes an Incremental tween has added on top of its start value.</summary>
        internal int IncrementalOffset => loopType != LoopType.Incremental ? 0 : isComplete ? Math.Max(0, completedLoops - 1) : completedLoops;

        internal float Eased(float t)
        {
            bool backwards = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            if (backwards) t = 1 - t;
            return EaseManager.Evaluate(easeType, customEase, t);
        }

        internal void EnsureStartup()
        {
            if (startupDone) return;
            startupDone = true;
            Startup();
        }

        /// <summary>Advances by dt seconds (one frame of the player loop).</summary>
        internal void Advance(float dt)
        {
            if (!active || !isPlaying || isComplete) return;
            if (target is UnityEngine.Object o && o == null) { DoKill(); return; }   // safe mode: the target is gone
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            EnsureStartup();
            if (!startFired) { startFired = true; Fire(onStart); if (!active) return; }

            position += dt;
            int steps = 0;
            while (position >= duration)
            {
                steps++;
                if (loops == -1 || completedLoops + 1 < loops)
                {
                    completedLoops++;
                    if (duration <= 0) { position = 0; break; }
                    position -= duration;
                }
                else
                {
                    completedLoops = loops;
                    position = duration;
                    isComplete = true;
                    break;
                }
            }
            if (isComplete)
            {
                // the last loop ends on its end value (a Yoyo's odd loop ends on the start)
                bool backwardsEnd = loopType == LoopType.Yoyo && (completedLoops - 1) % 2 == 1;
                Apply(EaseManager.Evaluate(easeType, customEase, backwardsEnd ? 0 : 1));
            }
            else Apply(Eased(duration > 0 ? position / duration : 1));

            Fire(onUpdate);
            for (int i = 0; i < steps && active; i++) Fire(onStepComplete);
            if (isComplete && active)
            {
                Fire(onComplete);
                if (autoKill && active) DoKill();
            }
        }

        static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); } catch (Exception ex) { Debug.LogException(ex); }
        }

        internal void DoKill()
        {
            if (!active) return;
            active = false;
            TweenManager.Remove(this);
            Fire(onKill);
        }

        internal void DoComplete()
        {
            if (!active || isComplete) return;
            EnsureStartup();
            if (!startFired) { startFired = true; Fire(onStart); }
            completedLoops = loops == -1 ? completedLoops : loops;
            position = duration;
            isComplete = true;
            Apply(EaseManager.Evaluate(easeType, customEase, loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0 : 1));
            Fire(onUpdate);
            Fire(onComplete);
            if (autoKill) DoKill();
        }

        /// <summary>Back to the start (the start values read at the first startup) and playing again.</summary>
        internal void DoRestart(bool includeDelay)
        {
            if (!active) return;
            EnsureStartup();
            position = 0; completedLoops = 0; isComplete = false;
            if (includeDelay) elapsedDelay = 0;
            Apply(EaseManager.Evaluate(easeType, customEase, 0));
            isPlaying = true;
        }
    }

    /// <summary>A tween of one value of a target.</summary>
    public abstract class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal override void Startup() => startup?.Invoke();
        internal override void Apply(float easedPosition) => apply?.Invoke(easedPosition);
    }

    /// <summary>Keeps the live tweens and moves them once per frame of the engine's loop.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.OnFrame += Update;
            Engine.OnReset += () => tweens.Clear();
        }

        internal static void Add(Tween t) => tweens.Add(t);
        internal static void Remove(Tween t) => tweens.Remove(t);
        internal static List<Tween> All => tweens.ToList();

        static void Update()
        {
            foreach (var t in tweens.ToList())
            {
                if (!t.active) continue;
                float dt = t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                // Only the global DOTween.timeScale scales the step; this stub has no per-tween
                // timeScale, as DOTween's Tween does.
                t.Advance(dt * DOTween.timeScale);
            }
        }
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static float timeScale = 1f;

        /// <summary>Kills the tweens with this id or this target; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.All)
            {
                if (!t.active || !(Equals(t.id, targetOrId) || Equals(t.target, targetOrId))) continue;
                if (complete) t.DoComplete();
                t.DoKill();
                n++;
            }
            return n;
        }

        internal static int Restart(object target, object id)
        {
            int n = 0;
            foreach (var t in TweenManager.All)
                if (t.active && Equals(t.target, target) && Equals(t.id, id)) { t.DoRestart(true); n++; }
            return n;
        }

        internal static int Play(object target, object id)
        {
            int n = 0;
            foreach (var t in TweenManager.All)
                if (t.active && Equals(t.target, target) && Equals(t.id, id) && !t.isComplete && !t.isPlaying) { t.isPlaying = true; n++; }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null && t.active) t.id = id; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active || t.startFired) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null && t.active) { t.easeType = ease; t.customEase = null; } return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { if (t != null && t.active) { t.easeType = Ease.INTERNAL_Custom; t.customEase = animCurve; } return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && t.active && !t.startFired) t.delay = delay; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onComplete = action; return t; }

        // used by DOTweenAnimation
        internal static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        /// <summary>
        /// SetTarget, SetAutoKill, SetUpdate, SetRelative and OnKill are internal here, where
        /// DOTween has them public, and they throw on a null tween and still change a killed one,
        /// where DOTween's setters return such a tween unchanged.
        /// </summary>
        internal static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }
        internal static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        internal static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (!t.startupDone) t.isRelative = isRelative; return t; }
        internal static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        /// <summary>Turns a TO tween into a FROM tween: the target jumps to the end value now and tweens back.</summary>
        internal static Tweener From(this Tweener t, bool isRelative)
        {
            t.isFrom = true; t.isRelative = isRelative;
            t.EnsureStartup();
            t.Apply(EaseManager.Evaluate(t.easeType, t.customEase, 0));
            return t;
        }
    }

    /// <summary>The easing equations (t and result 0..1).</summary>
    internal static class EaseManager
    {
        /// <summary>
        /// Overshoot and period are fixed for every tween here, where DOTween lets SetEase pass
        /// them per tween.
        /// </summary>
        const float Overshoot = 1.70158f, Period = 0.3f, PiOver2 = Mathf.PI * 0.5f, TwoPi = Mathf.PI * 2;

        internal static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * PiOver2);
                case Ease.OutSine: return Mathf.Sin(t * PiOver2);
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1; return u * u * u + 1; }
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: { float u = t - 1; return 1 - u * u * u * u; }
                case Ease.InOutQuart: { if (t < 0.5f) return 8 * t * t * t * t; float u = t - 1; return 1 - 8 * u * u * u * u; }
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: { float u = t - 1; return 1 + u * u * u * u * u; }
                case Ease.InOutQuint: { if (t < 0.5f) return 16 * t * t * t * t * t; float u = t - 1; return 1 + 16 * u * u * u * u * u; }
                case Ease.InExpo: return t == 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0 || t == 1) return t;
                    return t < 0.5f ? 0.5f * Mathf.Pow(2, 20 * t - 10) : 1 - 0.5f * Mathf.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1 - Mathf.Sqrt(1 - t * t);
                case Ease.OutCirc: { float u = t - 1; return Mathf.Sqrt(1 - u * u); }
                case Ease.InOutCirc:
                    return t < 0.5f ? 0.5f * (1 - Mathf.Sqrt(1 - 4 * t * t)) : 0.5f * (Mathf.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1);
                case Ease.InElastic:
                    if (t == 0 || t == 1) return t;
                    return -Mathf.Pow(2, 10 * (t - 1)) * Mathf.Sin((t - 1 - Period / 4) * TwoPi / Period);
                case Ease.OutElastic:
                    if (t == 0 || t == 1) return t;
                    return Mathf.Pow(2, -10 * t) * Mathf.Sin((t - Period / 4) * TwoPi / Period) + 1;
                case Ease.InOutElastic:
                {
                    if (t == 0 || t == 1) return t;
                    float p = Period * 1.5f, u = 2 * t - 1;
                    if (u < 0) return -0.5f * Mathf.Pow(2, 10 * u) * Mathf.Sin((u - p / 4) * TwoPi / p);
                    return Mathf.Pow(2, -10 * u) * Mathf.Sin((u - p / 4) * TwoPi / p) * 0.5f + 1;
                }
                case Ease.InBack: return t * t * ((Overshoot + 1) * t - Overshoot);
                case Ease.OutBack: { float u = t - 1; return u * u * ((Overshoot + 1) * u + Overshoot) + 1; }
                case Ease.InOutBack:
                {
                    float s = Overshoot * 1.525f, u = t * 2;
                    if (u < 1) return 0.5f * (u * u * ((s + 1) * u - s));
                    u -= 2; return 0.5f * (u * u * ((s + 1) * u + s) + 2);
                }
                case Ease.InBounce: return 1 - BounceOut(1 - t);
                case Ease.OutBounce: return BounceOut(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - BounceOut(1 - 2 * t)) * 0.5f : BounceOut(2 * t - 1) * 0.5f + 0.5f;
                case Ease.INTERNAL_Zero: return 1;
                case Ease.INTERNAL_Custom: return curve != null ? curve.Evaluate(t) : t;
                default: return -t * (t - 2);   // Unset: the default OutQuad
            }
        }

        static float BounceOut(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }
}
