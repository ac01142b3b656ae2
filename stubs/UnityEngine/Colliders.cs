// Stand-in for Unity's Collider, SphereCollider and BoxCollider: each gives
// its world-space shape (a segment with a radius, or an oriented box) for the overlap tests Physics runs each fixed step.
using System;

namespace UnityEngine
{

    public abstract class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true, m_IsTrigger;
        internal override void OnAttached() { Physics.Colliders.Add(this); }
        internal override void OnRemoved() { Physics.Colliders.Remove(this); }
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>(true);

        internal abstract Shape GetShape();
        internal static float MaxAbs(Vector3 v) => Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        internal struct Shape
        {
            public bool IsBox; public Vector3 A, B; public float R; public Vector3 C, H; public Quaternion Q;
            public Bounds Aabb()
            {
                if (!IsBox) { var b = new Bounds(A, Vector3.zero); b.Encapsulate(B); b.Expand(2 * R); return b; }
                Vector3 x = Q * new Vector3(H.x, 0, 0), y = Q * new Vector3(0, H.y, 0), z = Q * new Vector3(0, 0, H.z);
                return new Bounds(C, 2 * (Abs(x) + Abs(y) + Abs(z)));
            }
            public Vector3 BoxClosest(Vector3 p)
            {
                var l = Quaternion.Inverse(Q) * (p - C);
                l = new Vector3(Mathf.Clamp(l.x, -H.x, H.x), Mathf.Clamp(l.y, -H.y, H.y), Mathf.Clamp(l.z, -H.z, H.z));
                return C + Q * l;
            }
        }

        static void SegSeg(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2; float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s, t;
            if (a < 1e-12f && e < 1e-12f) { c1 = p1; c2 = p2; return; }
            if (a < 1e-12f) { s = 0; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-12f) { t = 0; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), den = a * e - b * b;
                    s = den > 1e-12f ? Mathf.Clamp01((b * f - c * e) / den) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0) { t = 0; s = Mathf.Clamp01(-c / a); } else if (t > 1) { t = 1; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            c1 = p1 + d1 * s; c2 = p2 + d2 * t;
        }

        // The normal points from y towards x.
        internal static bool Overlap(Shape x, Shape y, out Vector3 point, out Vector3 normal)
        {
            if (x.IsBox && !y.IsBox) { bool r = Overlap(y, x, out point, out normal); normal = -normal; return r; }
            if (!x.IsBox && !y.IsBox)
            {
                SegSeg(x.A, x.B, y.A, y.B, out var cx, out var cy); var d = cx - cy;
                normal = d.sqrMagnitude > 1e-12f ? d.normalized : Vector3.up; point = cy + normal * y.R;
                return d.magnitude <= x.R + y.R;
            }
            if (!x.IsBox)
            {
                // Distance to a convex box along the segment is convex in t: a ternary search finds its minimum.
                float lo = 0, hi = 1;
                for (int i = 0; i < 40; i++)
                {
                    float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                    if (BoxDist(y, Vector3.LerpUnclamped(x.A, x.B, m1)) <= BoxDist(y, Vector3.LerpUnclamped(x.A, x.B, m2))) hi = m2; else lo = m1;
                }
                var p = Vector3.LerpUnclamped(x.A, x.B, (lo + hi) / 2); point = y.BoxClosest(p); var dd = p - point;
                normal = dd.sqrMagnitude > 1e-12f ? dd.normalized : (p - y.C).normalized;
                return dd.magnitude <= x.R;
            }
            point = (x.C + y.C) * 0.5f; normal = (x.C - y.C).sqrMagnitude > 1e-12f ? (x.C - y.C).normalized : Vector3.up;
            Vector3[] ax = { x.Q * Vector3.right, x.Q * Vector3.up, x.Q * Vector3.forward }, ay = { y.Q * Vector3.right, y.Q * Vector3.up, y.Q * Vector3.forward };
            var axes = new System.Collections.Generic.List<Vector3>(ax); axes.AddRange(ay);
            foreach (var u in ax) foreach (var v in ay) { var c = Vector3.Cross(u, v); if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized); }
            var t = y.C - x.C;
            foreach (var l in axes)
            {
                float rx = x.H.x * Math.Abs(Vector3.Dot(ax[0], l)) + x.H.y * Math.Abs(Vector3.Dot(ax[1], l)) + x.H.z * Math.Abs(Vector3.Dot(ax[2], l));
                float ry = y.H.x * Math.Abs(Vector3.Dot(ay[0], l)) + y.H.y * Math.Abs(Vector3.Dot(ay[1], l)) + y.H.z * Math.Abs(Vector3.Dot(ay[2], l));
                if (Math.Abs(Vector3.Dot(t, l)) > rx + ry) return false;
            }
            point = (x.BoxClosest(y.C) + y.BoxClosest(x.C)) * 0.5f;
            return true;
        }
        static float BoxDist(Shape b, Vector3 p) => (p - b.BoxClosest(p)).magnitude;

        internal Shape Box(Vector3 center, Vector3 size) => new Shape { IsBox = true, C = transform.TransformPoint(center), Q = transform.rotation, H = Vector3.Scale(size * 0.5f, Abs(transform.lossyScale)) };
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal override Shape GetShape() { var c = transform.TransformPoint(m_Center); return new Shape { A = c, B = c, R = m_Radius * MaxAbs(transform.lossyScale) }; }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center, m_Size = Vector3.one;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        internal override Shape GetShape() => Box(m_Center, m_Size);
    }
}
