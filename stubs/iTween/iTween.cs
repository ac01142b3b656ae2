// Stand-in for iTween (iTween.MoveFrom and the iT key names): the object jumps to the given position
// and moves back to where it stood over "time" seconds (after "delay") with the frame loop, easing
// by "easetype"; "oncomplete" (a delegate, or a method name sent to the object) runs at the end.
using System;
using System.Collections;
using UnityEngine;

public static class iT
{
    public static class MoveFrom
    {
        public const string Name = "name";
        public const string Position = "position";
        public const string X = "x";
        public const string Y = "y";
        public const string Z = "z";
        public const string Time = "time";
        public const string Delay = "delay";
        public const string EaseType = "easetype";
        public const string LocalSpace = "islocal";
        public const string IgnoreTimeScale = "ignoretimescale";
        public const string OnStart = "onstart";
        public const string OnComplete = "oncomplete";
        public const string OnCompleteParams = "oncompleteparams";
    }
}

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeOutCubic, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo, easeOutBack, linear
    }

    public string _name;
    private Vector3 from, to;
    private bool isLocal, ignoreTimeScale, started;
    private float time = 1f, delay, elapsed;
    private EaseType easeType = EaseType.easeOutExpo;
    private object onStart, onComplete, onCompleteParams;

    /// <summary>
    /// Keys other than those in iT.MoveFrom are ignored here, while iTween honours keys such as
    /// speed, looptype and oncompletetarget. Callbacks always go to the tweened object.
    /// </summary>
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        var keys = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            keys[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }

        tween._name = keys[iT.MoveFrom.Name] as string;
        tween.isLocal = keys[iT.MoveFrom.LocalSpace] is bool local && local;
        tween.ignoreTimeScale = keys[iT.MoveFrom.IgnoreTimeScale] is bool ignore && ignore;
        if (keys.ContainsKey(iT.MoveFrom.Time)) tween.time = Convert.ToSingle(keys[iT.MoveFrom.Time]);
        if (keys.ContainsKey(iT.MoveFrom.Delay)) tween.delay = Convert.ToSingle(keys[iT.MoveFrom.Delay]);
        var ease = keys[iT.MoveFrom.EaseType];
        if (ease is EaseType easeType) tween.easeType = easeType;
        else if (ease is string name && Enum.TryParse(name, true, out EaseType parsed)) tween.easeType = parsed;
        tween.onStart = keys[iT.MoveFrom.OnStart];
        tween.onComplete = keys[iT.MoveFrom.OnComplete];
        tween.onCompleteParams = keys[iT.MoveFrom.OnCompleteParams];

        var transform = target.transform;
        tween.to = tween.isLocal ? transform.localPosition : transform.position;
        var from = tween.to;
        var position = keys[iT.MoveFrom.Position];
        if (position is Transform other) from = tween.isLocal ? other.localPosition : other.position;
        else if (position is Vector3 vector) from = vector;
        if (keys.ContainsKey(iT.MoveFrom.X)) from.x = Convert.ToSingle(keys[iT.MoveFrom.X]);
        if (keys.ContainsKey(iT.MoveFrom.Y)) from.y = Convert.ToSingle(keys[iT.MoveFrom.Y]);
        if (keys.ContainsKey(iT.MoveFrom.Z)) from.z = Convert.ToSingle(keys[iT.MoveFrom.Z]);
        tween.from = from;
        tween.Apply(0f);
    }

    private void Update()
    {
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        if (!started)
        {
            started = true;
            Call(onStart, null);
        }
        var t = time <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / time);
        Apply(t);
        if (t >= 1f)
        {
            Destroy(this);
            Call(onComplete, onCompleteParams);
        }
    }

    private void Apply(float t)
    {
        var position = Vector3.LerpUnclamped(from, to, Ease(easeType, t));
        if (isLocal) transform.localPosition = position;
        else transform.position = position;
    }

    private void Call(object callback, object parameter)
    {
        if (callback is Delegate action) action.DynamicInvoke(action.Method.GetParameters().Length == 0 ? null : new[] { parameter });
        else if (callback is string method) gameObject.SendMessage(method, parameter);
    }

    private static float Ease(EaseType type, float t)
    {
        const float back = 1.70158f;
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
            case EaseType.easeOutBack: return 1f + (t - 1f) * (t - 1f) * ((back + 1f) * (t - 1f) + back);
            default: return t;
        }
    }
}
