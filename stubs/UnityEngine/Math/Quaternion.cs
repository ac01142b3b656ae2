// Stand-in for Unity's Quaternion and Matrix4x4: rotations (Unity's Z-X-Y Euler order,
// left-handed LookRotation, SlerpUnclamped) and the TRS matrices of Transform.localToWorldMatrix.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float x2 = q.x * 2, y2 = q.y * 2, z2 = q.z * 2, xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2, wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            return new Vector3((1 - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                               (xy + wz) * v.x + (1 - (xx + zz)) * v.y + (yz - wx) * v.z,
                               (xz - wy) * v.x + (yz + wx) * v.y + (1 - (xx + yy)) * v.z);
        }

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        public static Quaternion Inverse(Quaternion q) { float n = Dot(q, q); return n < 1e-12f ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n); }
        public Quaternion normalized => Normalize(this);
        public static Quaternion Normalize(Quaternion q) { float m = (float)Math.Sqrt(Dot(q, q)); return m < 1e-6f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m); }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            axis = axis.normalized; float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
        }

        public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

        public Vector3 eulerAngles
        {
            get
            {
                Mat(this, out var m);
                float sx = -m[1, 2], ex, ey, ez;
                if (Math.Abs(sx) < 0.9999f)
                {
                    ex = (float)Math.Asin(Mathf.Clamp(sx, -1, 1)); ey = (float)Math.Atan2(m[0, 2], m[2, 2]); ez = (float)Math.Atan2(m[1, 0], m[1, 1]);
                }
                else { ex = sx > 0 ? Mathf.PI / 2 : -Mathf.PI / 2; ey = (float)Math.Atan2(-m[2, 0], m[0, 0]); ez = 0; }
                return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
            }
            set { this = Euler(value); }
        }
        static float Wrap(float a) { a %= 360f; if (a < 0) a += 360f; return a >= 359.9999f ? 0 : a; }

        internal static void Mat(Quaternion q, out float[,] m)
        {
            m = new float[3, 3];
            Vector3 c0 = q * Vector3.right, c1 = q * Vector3.up, c2 = q * Vector3.forward;
            for (int i = 0; i < 3; i++) { m[i, 0] = c0[i]; m[i, 1] = c1[i]; m[i, 2] = c2[i]; }
        }

        internal static Quaternion FromAxes(Vector3 xa, Vector3 ya, Vector3 za)
        {
            float m00 = xa.x, m11 = ya.y, m22 = za.z, tr = m00 + m11 + m22; Quaternion q;
            if (tr > 0) { float s = (float)Math.Sqrt(tr + 1) * 2; q = new Quaternion((ya.z - za.y) / s, (za.x - xa.z) / s, (xa.y - ya.x) / s, 0.25f * s); }
            else if (m00 > m11 && m00 > m22) { float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2; q = new Quaternion(0.25f * s, (ya.x + xa.y) / s, (za.x + xa.z) / s, (ya.z - za.y) / s); }
            else if (m11 > m22) { float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2; q = new Quaternion((ya.x + xa.y) / s, 0.25f * s, (za.y + ya.z) / s, (za.x - xa.z) / s); }
            else { float s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2; q = new Quaternion((za.x + xa.z) / s, (za.y + ya.z) / s, 0.25f * s, (xa.y - ya.x) / s); }
            return Normalize(q);
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            // Unity logs a warning that the look rotation viewing vector is zero before it returns
            // identity. This stub returns identity without logging.
            if (forward.sqrMagnitude < 1e-12f) return identity;
            var zf = forward.normalized; var xr = Vector3.Cross(up, zf);
            if (xr.sqrMagnitude < 1e-10f) xr = Vector3.Cross(Math.Abs(zf.y) < 0.9f ? Vector3.up : Vector3.right, zf);
            xr = xr.normalized; var yu = Vector3.Cross(zf, xr);
            return FromAxes(xr, yu, zf);
        }

        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            from = from.normalized; to = to.normalized; float d = Vector3.Dot(from, to);
            if (d < -0.999999f) { var ax = Vector3.Cross(Vector3.right, from); if (ax.sqrMagnitude < 1e-6f) ax = Vector3.Cross(Vector3.up, from); return AngleAxis(180, ax); }
            var c = Vector3.Cross(from, to); return Normalize(new Quaternion(c.x, c.y, c.z, 1 + d));
        }

        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            float d = Dot(a, b); if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
            if (d > 0.9995f) return Lerp(a, b, t);
            float th = (float)Math.Acos(d), s = (float)Math.Sin(th), wa = (float)Math.Sin((1 - t) * th) / s, wb = (float)Math.Sin(t * th) / s;
            return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
        }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t); if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
        }

        /// <summary>
        /// Unity's Quaternion also defines == and !=, which compare through the dot product within
        /// a tolerance. This stub has neither operator, only exact component-wise Equals.
        /// </summary>
        public bool Equals(Quaternion o) => x == o.x && y == o.y && z == o.z && w == o.w;
        public override bool Equals(object o) => o is Quaternion q && Equals(q);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }

    // Affine only: the bottom row is always (0, 0, 0, 1).
    [Serializable]
    public struct Matrix4x4
    {
        /// <summary>
        /// Unity's Matrix4x4 also has the bottom-row fields m30 to m33, along with members such as
        /// inverse and MultiplyPoint. Code that reads those fields or relies on a projective matrix
        /// has no counterpart here.
        /// </summary>
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23;
        float[] A() => new[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23 };
        static Matrix4x4 Of(float[] a) => new Matrix4x4 { m00 = a[0], m01 = a[1], m02 = a[2], m03 = a[3], m10 = a[4], m11 = a[5], m12 = a[6], m13 = a[7], m20 = a[8], m21 = a[9], m22 = a[10], m23 = a[11] };
        public static Matrix4x4 TRS(Vector3 t, Quaternion q, Vector3 s)
        {
            Vector3 c0 = q * Vector3.right * s.x, c1 = q * Vector3.up * s.y, c2 = q * Vector3.forward * s.z;
            return new Matrix4x4 { m00 = c0.x, m10 = c0.y, m20 = c0.z, m01 = c1.x, m11 = c1.y, m21 = c1.z, m02 = c2.x, m12 = c2.y, m22 = c2.z, m03 = t.x, m13 = t.y, m23 = t.z };
        }
        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            float[] x = a.A(), y = b.A(), r = new float[12];
            for (int i = 0; i < 3; i++) for (int j = 0; j < 4; j++) { float s = j == 3 ? x[i * 4 + 3] : 0; for (int k = 0; k < 3; k++) s += x[i * 4 + k] * y[k * 4 + j]; r[i * 4 + j] = s; }
            return Of(r);
        }
        public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
    }
}
