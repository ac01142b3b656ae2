// Stand-in for Unity's AnimationCurve and Keyframe: keys with tangents, evaluated as Hermite
// segments (clamped outside the keys, or looped/ping-ponged per wrap mode).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        /// <summary>
        /// Unity's Keyframe also has inWeight, outWeight and weightedMode. This stub has none of
        /// them, so weighted tangents cannot be stored and Evaluate never applies them.
        /// </summary>
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>
    /// Unity's WrapMode also has Default, Once, Clamp and ClampForever. This stub names only Loop
    /// and PingPong, and Evaluate clamps for any other value, including the unnamed default 0.
    /// </summary>
    public enum WrapMode { Loop = 2, PingPong = 4 }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Keyframe> m_Curve = new List<Keyframe>();
        public WrapMode preWrapMode, postWrapMode;
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys
        {
            get { return m_Curve.ToArray(); }
            set { m_Curve = new List<Keyframe>(value ?? new Keyframe[0]); m_Curve.Sort((a, b) => a.time.CompareTo(b.time)); }
        }
        public int length => m_Curve.Count;

        public float Evaluate(float t)
        {
            int n = m_Curve.Count; if (n == 0) return 0; if (n == 1) return m_Curve[0].value;
            float t0 = m_Curve[0].time, t1 = m_Curve[n - 1].time, len = t1 - t0;
            if (t < t0 || t > t1)
            {
                var mode = t < t0 ? preWrapMode : postWrapMode;
                if (mode == WrapMode.Loop && len > 0) t = t0 + Mathf.Repeat(t - t0, len);
                else if (mode == WrapMode.PingPong && len > 0) t = t0 + Mathf.PingPong(t - t0, len);
                else return t < t0 ? m_Curve[0].value : m_Curve[n - 1].value;
            }
            int k = 0; while (k < n - 2 && t > m_Curve[k + 1].time) k++;
            Keyframe a = m_Curve[k], b = m_Curve[k + 1]; float dt = b.time - a.time;
            if (dt <= 0) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float ts, float vs, float te, float ve)
        {
            float tan = te == ts ? 0 : (ve - vs) / (te - ts);
            return new AnimationCurve(new Keyframe(ts, vs, 0, tan), new Keyframe(te, ve, tan, 0));
        }
        public static AnimationCurve Constant(float ts, float te, float v) => new AnimationCurve(new Keyframe(ts, v), new Keyframe(te, v));
    }
}
