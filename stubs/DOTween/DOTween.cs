// Stand-in for DOTween (namespace DG.Tweening): tweens, sequences, delayed calls and the
// settings and callbacks the game uses. Tweens advance for real with the engine's frame loop
// (UnityEngine.EngineLoop.Updated): delay, duration, ease, loops (Restart/Yoyo/Incremental),
// relative and speed-based values; a tween whose target or linked object is destroyed is killed.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// Only Fast and FastBeyond360 exist here; DOTween's RotateMode also has WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }
    /// <summary>
    /// DOTween's AxisConstraint also has W = 16, which this stub leaves out.
    /// </summary>
    [Flags] public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8 }

    /// <summary>
    /// DOTween's Ease also has INTERNAL_Custom after INTERNAL_Zero, which this stub lacks, so a
    /// curve ease is marked only by a non-null easeCurve.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero
    }

    public abstract class Tween
    {
        public object id;
        public object target;
        internal float duration, delay, delayLeft, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool isRelative, isSpeedBased, isIndependentUpdate;
        internal GameObject link;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal bool active = true, playing = true, started, completed, isNested;

        /// <summary>Frame times add up with float error; ends and callbacks this close count as reached.</summary>
        internal const float Eps = 1e-4f;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

        /// <summary>Reads the start values (first time the tween plays, after its delay).</summary>
        internal virtual void Startup() { }
        /// <summary>Sets the animated values for time t (0..duration) of loop number loop.</summary>
        internal abstract void Evaluate(float t, int loop, bool withCallbacks);

        internal void EnsureStarted()
        {
            if (started) return;
            started = true;
            Startup();
            onStart?.Invoke();
        }

        /// <summary>Moves to position p (time after the delay, all loops) and applies it.</summary>
        internal void Goto(float p, bool withCallbacks)
        {
            EnsureStarted();
            position = p;
            int loop = 0;
            float t = duration;
            if (duration > 0f)
            {
                loop = (int)(p / duration);
                t = p - loop * duration;
                if (loops >= 0 && loop >= loops) { loop = loops - 1; t = duration; }
            }
            else if (loops > 0) loop = loops - 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = duration - t;
            Evaluate(t, loopType == LoopType.Incremental ? loop : 0, withCallbacks);
        }

        internal bool Gone()
        {
            if (!ReferenceEquals(link, null) && link == null) return true;
            var o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        /// <summary>One frame: the delay runs first, then the tween; it completes and dies at the end.</summary>
        internal void Tick(float dt)
        {
            if (!active) return;
            if (Gone()) { DoKill(); return; }
            if (!playing) return;
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > Eps) return;
                dt = Math.Max(0f, -delayLeft);
                delayLeft = 0f;
            }
            EnsureStarted();
            float full = loops < 0 ? float.PositiveInfinity : duration * loops;
            if (loops < 0 && duration <= 0f) full = 0f;
            float np = position + dt;
            Goto(np >= full - Eps ? full : np, true);
            if (!active) return;
            onUpdate?.Invoke();
            if (active && position >= full && loops >= 0) { completed = true; onComplete?.Invoke(); DoKill(); }
        }

        /// <summary>Jumps to the end, fires OnComplete and kills (infinite loops can't complete).</summary>
        internal bool DoComplete(bool withCallbacks)
        {
            if (!active || loops < 0) return false;
            delayLeft = 0f;
            Goto(duration * loops, withCallbacks);
            if (!active) return true;
            completed = true;
            onComplete?.Invoke();
            DoKill();
            return true;
        }

        internal void DoKill()
        {
            active = false;
            TweenManager.Remove(this);
        }

        internal static float EaseValue(Ease ease, AnimationCurve curve, float t, float d)
        {
            if (d <= 0f) return 1f;
            float x = t / d;
            if (curve != null)
            {
                var keys = curve.keys;
                float len = keys != null && keys.Length > 0 ? keys[keys.Length - 1].time : 1f;
                return curve.Evaluate(x * len);
            }
            const float s = 1.70158f, s2 = s * 1.525f, pi = (float)Math.PI;
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(x * pi / 2f);
                case Ease.OutSine: return (float)Math.Sin(x * pi / 2f);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(pi * x) - 1f);
                case Ease.InQuad: return x * x;
                case Ease.Unset:
                case Ease.OutQuad: return -x * (x - 2f);
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : -2f * x * x + 4f * x - 1f;
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: x -= 1f; return x * x * x + 1f;
                case Ease.InOutCubic: return x < 0.5f ? 4f * x * x * x : 1f + 4f * (x - 1f) * (x - 1f) * (x - 1f);
                case Ease.InQuart: return x * x * x * x;
                case Ease.OutQuart: x -= 1f; return 1f - x * x * x * x;
                case Ease.InOutQuart: return x < 0.5f ? 8f * x * x * x * x : 1f - 8f * (float)Math.Pow(x - 1f, 4);
                case Ease.InQuint: return x * x * x * x * x;
                case Ease.OutQuint: x -= 1f; return x * x * x * x * x + 1f;
                case Ease.InOutQuint: return x < 0.5f ? 16f * (float)Math.Pow(x, 5) : 1f + 16f * (float)Math.Pow(x - 1f, 5);
                case Ease.InExpo: return x == 0f ? 0f : (float)Math.Pow(2, 10 * (x - 1f));
                case Ease.OutExpo: return x == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * x);
                case Ease.InOutExpo:
                    if (x == 0f || x == 1f) return x;
                    return x < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * x - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * x + 10);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - x * x);
                case Ease.OutCirc: x -= 1f; return (float)Math.Sqrt(1f - x * x);
                case Ease.InOutCirc:
                    return x < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1f - 4f * x * x)) : 0.5f * ((float)Math.Sqrt(1f - (2f * x - 2f) * (2f * x - 2f)) + 1f);
                case Ease.InElastic:
                    if (x == 0f || x == 1f) return x;
                    return -(float)(Math.Pow(2, 10 * (x - 1f)) * Math.Sin((x - 1.075f) * 2 * Math.PI / 0.3));
                case Ease.OutElastic:
                    if (x == 0f || x == 1f) return x;
                    return (float)(Math.Pow(2, -10 * x) * Math.Sin((x - 0.075f) * 2 * Math.PI / 0.3)) + 1f;
                case Ease.InOutElastic:
                    if (x == 0f || x == 1f) return x;
                    x = 2f * x - 1f;
                    if (x < 0f) return -0.5f * (float)(Math.Pow(2, 10 * x) * Math.Sin((x - 0.1125f) * 2 * Math.PI / 0.45));
                    return (float)(Math.Pow(2, -10 * x) * Math.Sin((x - 0.1125f) * 2 * Math.PI / 0.45)) * 0.5f + 1f;
                case Ease.InBack: return x * x * ((s + 1f) * x - s);
                case Ease.OutBack: x -= 1f; return x * x * ((s + 1f) * x + s) + 1f;
                case Ease.InOutBack:
                    x *= 2f;
                    if (x < 1f) return 0.5f * (x * x * ((s2 + 1f) * x - s2));
                    x -= 2f; return 0.5f * (x * x * ((s2 + 1f) * x + s2) + 2f);
                case Ease.InBounce: return 1f - Bounce(1f - x);
                case Ease.OutBounce: return Bounce(x);
                case Ease.InOutBounce: return x < 0.5f ? 0.5f * (1f - Bounce(1f - 2f * x)) : 0.5f * Bounce(2f * x - 1f) + 0.5f;
                case Ease.INTERNAL_Zero: return 1f;
                // Linear lands here. So do Flash, InFlash, OutFlash and InOutFlash, which DOTween
                // animates as flashing back and forth; in this stub they all give the plain linear
                // fraction, so x = 0.25 gives 0.25.
                default: return x;
            }
        }

        private static float Bounce(float x)
        {
            if (x < 1f / 2.75f) return 7.5625f * x * x;
            if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
            if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
            x -= 2.625f / 2.75f; return 7.5625f * x * x + 0.984375f;
        }
    }

    /// <summary>A tween of one value from its value at start-up to an end value.</summary>
    public class Tweener : Tween
    {
        private readonly Func<Action<float, int>> setup;
        private readonly Func<float> distance;
        private Action<float, int> apply;
        internal Action from;

        /// <summary>setup reads the start value and gives the setter (eased 0..1, loop); distance serves speed-based tweens.</summary>
        internal Tweener(Func<Action<float, int>> setup, Func<float> distance, float duration)
        {
            this.setup = setup;
            this.distance = distance;
            this.duration = duration;
        }

        internal override void Startup()
        {
            apply = setup();
            if (isSpeedBased && !isNested) duration = duration > 0f ? distance() / duration : 0f;
        }

        internal override void Evaluate(float t, int loop, bool withCallbacks)
        {
            apply?.Invoke(EaseValue(easeType, easeCurve, t, duration), loop);
        }

        /// <summary>A tween from get() to end; relative and incremental loops add to the start value.</summary>
        internal static Tweener Make<T>(DOGetter<T> get, DOSetter<T> set, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, float> dist)
        {
            Tweener tw = null;
            T s = default(T), e = default(T);
            bool isFrom = false;
            tw = new Tweener(() =>
            {
                if (!isFrom) { s = get(); e = tw.isRelative ? add(s, end) : end; }
                return (f, loop) => set(lerp(s, e, f + loop));
            }, () => dist(s, e), duration);
            // From(): the current value becomes the end and the target jumps to the given value at once.
            tw.from = () => { e = get(); s = tw.isRelative ? add(e, end) : end; isFrom = true; set(s); };
            TweenManager.Add(tw);
            return tw;
        }

        internal static Tweener Float(DOGetter<float> get, DOSetter<float> set, float end, float duration)
        {
            return Make(get, set, end, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b, (a, b) => Math.Abs(b - a));
        }

        internal static Tweener Vector(DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
        {
            return Make(get, set, end, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b, (a, b) => (b - a).magnitude);
        }

        internal static Tweener Color(DOGetter<Color> get, DOSetter<Color> set, Color end, float duration)
        {
            return Make(get, set, end, duration,
                (a, b, f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
                (a, b) => Math.Max(Math.Max(Math.Abs(b.r - a.r), Math.Abs(b.g - a.g)), Math.Max(Math.Abs(b.b - a.b), Math.Abs(b.a - a.a))));
        }
    }

    /// <summary>A timeline of tweens and callbacks; nested tweens start when the timeline reaches them.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item { public float at; public Tween tween; public TweenCallback callback; }
        private readonly List<Item> items = new List<Item>();
        private float lastAppendAt;
        private float last = -1f;
        private int lastLoop;

        internal Sequence() { easeType = Ease.Linear; TweenManager.Add(this); }

        private Sequence Put(float at, Tween t)
        {
            if (t == null) return this;
            TweenManager.Remove(t);
            t.isNested = true;
            if (t.loops < 0) t.loops = 1;
            at += t.delay;
            t.delay = t.delayLeft = 0f;
            lastAppendAt = at;
            items.Add(new Item { at = at, tween = t });
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        public Sequence Append(Tween t) { return Put(duration, t); }
        public Sequence Join(Tween t) { return Put(lastAppendAt, t); }
        public Sequence Insert(float atPosition, Tween t) { return Put(atPosition, t); }
        public Sequence AppendInterval(float interval) { lastAppendAt = duration; duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(duration, callback); }
        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            if (callback != null) items.Add(new Item { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Evaluate(float t, int loop, bool withCallbacks)
        {
            int loopNow = (int)(duration > 0f ? Math.Min(position / duration, loops < 0 ? int.MaxValue : loops - 1) : 0);
            if (loopNow != lastLoop)
            {
                lastLoop = loopNow;
                last = -1f;
                foreach (var it in items) if (it.tween != null) it.tween.completed = false;
            }
            float prev = last;
            last = t;
            foreach (var it in items.ToArray())
            {
                if (!active) return;
                if (it.callback != null)
                {
                    if (withCallbacks && prev + Eps < it.at && it.at <= t + Eps) it.callback();
                    continue;
                }
                var tw = it.tween;
                float local = t - it.at;
                float full = tw.duration * tw.loops;
                if (local >= full - Eps) local = full;
                bool wasDone = tw.completed;
                if ((local < 0f && !tw.started) || (wasDone && local >= full)) continue;
                tw.Goto(Math.Max(0f, Math.Min(local, full)), withCallbacks);
                tw.onUpdate?.Invoke();
                if (!wasDone && local >= full) { tw.completed = true; tw.onComplete?.Invoke(); }
            }
        }
    }

    /// <summary>The running root tweens; advanced once per engine frame.</summary>
    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        private static float lastTime;

        /// <summary>(Re)joins the frame loop; a reset engine clock (EngineLoop.Reset) drops the old tweens.</summary>
        internal static void Add(Tween t)
        {
            CheckReset();
            tweens.Add(t);
            EngineLoop.Updated -= Update;
            EngineLoop.Updated += Update;
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        private static void CheckReset()
        {
            if (Time.unscaledTime < lastTime) DOTween.Clear();
            lastTime = Time.unscaledTime;
        }

        private static void Update()
        {
            CheckReset();
            float dt = Time.deltaTime, udt = Time.unscaledDeltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.isNested) continue;
                try { t.Tick(t.isIndependentUpdate ? udt : dt); }
                catch (Exception e) { Debug.LogException(e); t.DoKill(); }
            }
        }

        private static bool Matches(Tween t, object targetOrId, bool byId)
        {
            if (targetOrId == null || ReferenceEquals(t.target, targetOrId) || (byId && ReferenceEquals(t.id, targetOrId))) return true;
            return byId && !(targetOrId is UnityEngine.Object) && Equals(t.id, targetOrId);
        }

        internal static int Filter(object targetOrId, bool byId, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (!Matches(t, targetOrId, byId)) continue;
                if (complete) t.DoComplete(false);
                if (t.active) t.DoKill();
                n++;
            }
            return n;
        }

        internal static int CompleteAll(object target)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target) && t.DoComplete(false)) n++;
            return n;
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Float(getter, setter, endValue, duration);
        }

        public static Sequence Sequence() { return new Sequence(); }

        /// <summary>Kills the tweens whose target or id is targetOrId (after completing them if asked).</summary>
        public static int Kill(object targetOrId, bool complete = false) { return targetOrId == null ? 0 : TweenManager.Filter(targetOrId, true, complete); }

        public static int KillAll(bool complete = false) { return TweenManager.Filter(null, true, complete); }

        /// <summary>
        /// The destroy argument is ignored here; in DOTween, true also destroys DOTween's own
        /// engine object. Here tweens are only marked inactive and dropped, with no callbacks.
        /// </summary>
        public static void Clear(bool destroy = false)
        {
            foreach (var t in TweenManager.tweens.ToArray()) t.active = false;
            TweenManager.tweens.Clear();
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Sequence().AppendInterval(delay).AppendCallback(callback).SetUpdate(ignoreTimeScale);
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate(x); }, to, duration);
        }

        public static Tweener Int(int from, int to, float duration, TweenCallback<int> onVirtualUpdate)
        {
            float v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate((int)Math.Round(x)); }, to, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object objectId) where T : Tween { t.id = objectId; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; if (!t.started) t.delayLeft = delay; return t; }
        /// <summary>
        /// DOTween also has SetEase overloads taking an overshoot, or an amplitude and period. This
        /// stub lacks them, so Back eases always use 1.70158 (about 2.5949 for InOutBack) and
        /// Elastic eases use fixed periods.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; t.easeCurve = null; return t; }
        /// <summary>
        /// DOTween sets easeType to INTERNAL_Custom here. This stub keeps easeType as it was and
        /// relies on EaseValue checking the curve first; a later SetEase(Ease) clears the curve
        /// again.
        /// </summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.easeCurve = animCurve; return t; }
        /// <summary>
        /// DOTween's SetLink also takes a LinkBehaviour. This stub has none and acts like DOTween's
        /// default, KillOnDestroy: Tick kills the tween on the first frame Gone sees the object
        /// destroyed.
        /// </summary>
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween { t.link = gameObject; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.isSpeedBased = isSpeedBased; return t; }
        /// <summary>
        /// DOTween also offers SetUpdate with an UpdateType (Normal, Late, Fixed, Manual). This
        /// stub has only the bool, and every root tween advances in TweenManager.Update on the
        /// engine frame.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        /// <summary>
        /// DOTween's From also takes an isRelative argument. This overload has none and reads
        /// isRelative at the moment it runs, so SetRelative must come first for the offset to
        /// apply. For example, a float at 5 tweened to end value 2, with SetRelative and then From,
        /// jumps to 7 and tweens back to 5.
        /// </summary>
        public static T From<T>(this T t) where T : Tweener { if (!t.started) t.from?.Invoke(); return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Kills the tween (completing it first if asked); nested tweens are left to their sequence.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.isNested) return;
            if (complete) t.DoComplete(false);
            if (t.active) t.DoKill();
        }

        public static T Play<T>(this T t) where T : Tween { if (t != null && !t.isNested) t.playing = true; return t; }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return includeLoops ? (t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops) : t.duration;
        }
    }
}
