// Stand-in for DOTween Pro (DG.Tweening.DOTweenAnimation): the inspector-set tween component, started and restarted by id.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType { None = 0, Move = 1, LocalMove = 2, Rotate = 3, LocalRotate = 4, Scale = 5, Color = 6, Fade = 7 }
}

namespace DG.Tweening
{
    /// <summary>
    /// A tween set up on the component (in Unity by the inspector, here by the prefab description): it is made at
    /// Awake (a Move that takes its end from a target transform at Start), plays at once when autoPlay is on, and
    /// carries its id, so DORestartById / DOPlayById replay the tweens of this game object with that id.
    /// An unset target is the component the animation type works on (the transform, or the graphic for colour/fade).
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public Component target;
        public string id = "";
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve;
        public LoopType loopType = LoopType.Restart;
        public int loops = 1;
        public bool isRelative, isFrom, isIndependentUpdate;
        public bool autoPlay = true, autoKill = true;
        public bool isActive = true;
        /// <summary>Unity's inspector marks a configured animation valid; a description needs not set it.</summary>
        public bool isValid = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = Color.white;
        public bool useTargetAsV3;
        public Transform endValueTransform;
        public RotateMode optionalRotationMode = RotateMode.Fast;
        public bool hasOnStart, hasOnComplete, hasOnStepComplete;
        public UnityEvent onStart, onComplete, onStepComplete;

        [NonSerialized] public Tween tween;
        [NonSerialized] bool tweenCreated;

        void Awake()
        {
            if (!isActive || !isValid) return;
            if (animationType != DOTweenAnimationType.Move || !useTargetAsV3) { CreateTween(); tweenCreated = true; }
        }

        void Start()
        {
            if (tweenCreated || !isActive || !isValid) return;
            CreateTween();
            tweenCreated = true;
        }

        void OnDestroy()
        {
            if (tween != null && tween.active) tween.DoKill();
            tween = null;
        }

        /// <summary>Makes the tween from the component's settings (a new one on every call).</summary>
        public void CreateTween()
        {
            var tgt = target != null ? target : DefaultTarget();
            if (tgt == null) { Debug.LogWarning(gameObject.name + " :: This DOTweenAnimation's target is NULL"); return; }
            if (useTargetAsV3 && endValueTransform != null)
                endValueV3 = tgt is RectTransform && endValueTransform is RectTransform ert ? ert.anchoredPosition3D : endValueTransform.position;

            Tweener t = null;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    t = tgt is RectTransform rt ? rt.DOAnchorPos3D(endValueV3, duration) : (tgt as Transform ?? transform).DOMove(endValueV3, duration);
                    break;
                case DOTweenAnimationType.LocalMove: t = transform.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.Rotate: t = (tgt as Transform ?? transform).DORotate(endValueV3, duration, optionalRotationMode); break;
                case DOTweenAnimationType.LocalRotate: t = transform.DOLocalRotate(endValueV3, duration, optionalRotationMode); break;
                case DOTweenAnimationType.Scale: t = (tgt as Transform ?? transform).DOScale(endValueV3, duration); break;
                case DOTweenAnimationType.Color:
                    isRelative = false;
                    t = ColorTween(tgt, endValueColor, false);
                    break;
                case DOTweenAnimationType.Fade:
                    isRelative = false;
                    t = tgt is CanvasGroup cg
                        ? ShortcutExtensions.FloatTo(cg, () => cg.alpha, v => cg.alpha = v, endValueFloat, duration)
                        : ColorTween(tgt, new Color(0, 0, 0, endValueFloat), true);
                    break;
            }
            if (t == null) return;

            if (isFrom) t.From(isRelative); else t.SetRelative(isRelative);
            t.SetTarget(gameObject).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).OnKill(() => tween = null);
            if (easeType == Ease.INTERNAL_Custom) t.SetEase(easeCurve); else t.SetEase(easeType);
            if (!string.IsNullOrEmpty(id)) t.SetId(id);
            t.SetUpdate(isIndependentUpdate);
            if (hasOnStart && onStart != null) t.OnStart(onStart.Invoke);
            if (hasOnStepComplete && onStepComplete != null) t.OnStepComplete(onStepComplete.Invoke);
            if (hasOnComplete && onComplete != null) t.OnComplete(onComplete.Invoke);
            t.isPlaying = autoPlay;
            tween = t;
        }

        Tweener ColorTween(Component c, Color end, bool alphaOnly)
        {
            switch (c)
            {
                case Graphic g: return ShortcutExtensions.ColorTo(g, () => g.color, v => g.color = v, end, duration, alphaOnly);
                case SpriteRenderer s: return ShortcutExtensions.ColorTo(s, () => s.color, v => s.color = v, end, duration, alphaOnly);
                case Renderer r: return ShortcutExtensions.ColorTo(r, () => r.material.color, v => r.material.color = v, end, duration, alphaOnly);
                default: return null;
            }
        }

        Component DefaultTarget()
        {
            switch (animationType)
            {
                case DOTweenAnimationType.Color:
                case DOTweenAnimationType.Fade:
                    return (Component)GetComponent<CanvasGroup>() ?? (Component)GetComponent<Graphic>() ?? GetComponent<Renderer>();
                default:
                    return transform;
            }
        }

        /// <summary>Restarts (from the start, with the delay) this game object's tweens that have this id.</summary>
        public void DORestartById(string id) => DOTween.Restart(gameObject, id);

        /// <summary>Plays this game object's paused tweens that have this id.</summary>
        public void DOPlayById(string id) => DOTween.Play(gameObject, id);
    }
}
