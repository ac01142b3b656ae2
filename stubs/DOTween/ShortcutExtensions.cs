// Stand-in for DOTween's shortcut extensions (DOScale, DOPunchScale, DOMove/DOLocalMove..., DOAnchorPos...,
// DORotate, DOLookAt, DOColor/DOFade, DOKill/DOComplete): each makes a tween whose target is the component.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Tweener On(Tweener t, object target) { t.target = target; return t; }

        private static Tweener Axis(Component target, Func<float> get, Action<float> set, float end, float duration)
        {
            return On(Tweener.Float(() => get(), v => set(v), end, duration), target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return On(Tweener.Vector(() => target.localScale, v => target.localScale = v, endValue, duration), target);
        }

        /// <summary>Shakes the scale about its start by up to punch, dying away and ending on the start.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // The elasticity argument is never used here, whereas DOTween uses it to decide how
            // far the punch swings back beyond the start value.
            return On(Tweener.Make(() => target.localScale, v => target.localScale = v, punch, duration,
                (s, p, f) => f >= 1f ? s : s + p * ((1f - f) * Mathf.Sin(f * vibrato * Mathf.PI)),
                (s, p) => s + p, (s, p) => p.magnitude), target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale.x, v => { var s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale.y, v => { var s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.position.y, v => { var p = target.position; p.y = v; target.position = p; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(Tweener.Vector(() => target.localPosition, v => target.localPosition = v, endValue, duration), target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localPosition.x, v => { var p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return On(Tweener.Vector(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration), target);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration)
        {
            return On(Tweener.Vector(() => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration), target);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Axis(target, () => target.anchoredPosition.y, v => { var p = target.anchoredPosition; p.y = v; target.anchoredPosition = p; }, endValue, duration);
        }

        /// <summary>Euler angles are tweened; Fast takes the shortest way round, FastBeyond360 the full values.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode != RotateMode.Fast) return On(Tweener.Vector(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration), target);
            Tweener tw = null;
            tw = Fast(target, () => tw.isRelative ? target.eulerAngles + endValue : endValue, duration);
            return On(tw, target);
        }

        /// <summary>Turns to face towards; with an axis constraint only that axis turns.</summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None)
        {
            return On(Fast(target, () =>
            {
                Vector3 cur = target.eulerAngles;
                Vector3 e = Quaternion.LookRotation(towards - target.position).eulerAngles;
                if (axisConstraint == AxisConstraint.X) { e.y = cur.y; e.z = cur.z; }
                else if (axisConstraint == AxisConstraint.Y) { e.x = cur.x; e.z = cur.z; }
                else if (axisConstraint == AxisConstraint.Z) { e.x = cur.x; e.y = cur.y; }
                return e;
            }, duration), target);
        }

        /// <summary>A rotation tween whose end (read at start-up) is moved within 180 degrees of the start on each axis.</summary>
        private static Tweener Fast(Transform target, Func<Vector3> end, float duration)
        {
            Vector3 s = Vector3.zero, e = Vector3.zero;
            var tw = new Tweener(() =>
            {
                s = target.eulerAngles;
                e = end();
                e = new Vector3(s.x + Delta(s.x, e.x), s.y + Delta(s.y, e.y), s.z + Delta(s.z, e.z));
                return (f, loop) => target.eulerAngles = s + (e - s) * (f + loop);
            }, () => (e - s).magnitude, duration);
            TweenManager.Add(tw);
            return tw;
        }

        private static float Delta(float a, float b)
        {
            float d = (b - a) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return On(Tweener.Color(() => target.color, c => target.color = c, endValue, duration), target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Axis(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }

        /// <summary>Kills the tweens whose target is this component.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Filter(target, false, complete);
        }

        /// <summary>Completes the tweens whose target is this component.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            // withCallbacks is ignored here, whereas DOTween uses it to decide whether the inner
            // callbacks of a completed Sequence are fired.
            return TweenManager.CompleteAll(target);
        }
    }
}
