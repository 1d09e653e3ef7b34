// Stand-in for UnityEngine's Quaternion (engine not available here). Left-handed, Y up, angles in degrees; Euler order Z, X, Y.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Rotation of <paramref name="angle"/> degrees about <paramref name="axis"/> (identity for a zero axis).</summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double m = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (m < 1e-6) return identity;
            double h = angle * Math.PI / 360.0, s = Math.Sin(h) / m;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(h));
        }

        /// <summary>Rotates z degrees about Z, then x about X, then y about Y (rotation = Y * X * Z).</summary>
        public static Quaternion Euler(Vector3 euler) =>
            Mul(Mul(AngleAxis(euler.y, new Vector3(0, 1, 0)), AngleAxis(euler.x, new Vector3(1, 0, 0))), AngleAxis(euler.z, new Vector3(0, 0, 1)));

        /// <summary>Euler angles (each 0..360) such that Euler(eulerAngles) gives this rotation.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                double qx = x, qy = y, qz = z, qw = w;
                double m00 = 1 - 2 * (qy * qy + qz * qz), m02 = 2 * (qx * qz + qw * qy), m10 = 2 * (qx * qy + qw * qz);
                double m11 = 1 - 2 * (qx * qx + qz * qz), m12 = 2 * (qy * qz - qw * qx), m20 = 2 * (qx * qz - qw * qy), m22 = 1 - 2 * (qx * qx + qy * qy);
                double cx = Math.Sqrt(m02 * m02 + m22 * m22), ex = Math.Atan2(-m12, cx), ey, ez;
                if (cx > 1e-6) { ey = Math.Atan2(m02, m22); ez = Math.Atan2(m10, m11); }
                else { ey = Math.Atan2(-m20, m00); ez = 0; }
                return new Vector3(Deg360(ex), Deg360(ey), Deg360(ez));
            }
        }

        static float Deg360(double rad)
        {
            double d = rad * 180.0 / Math.PI % 360.0;
            if (d < 0) d += 360.0;
            d += 0.0; // no negative zero
            float f = (float)d;
            return f >= 360f ? 0f : f;
        }

        /// <summary>Shortest-arc rotation taking direction <paramref name="fromDirection"/> to <paramref name="toDirection"/>.</summary>
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 f = fromDirection.normalized, t = toDirection.normalized;
            if (f.sqrMagnitude == 0 || t.sqrMagnitude == 0) return identity;
            float d = f.x * t.x + f.y * t.y + f.z * t.z;
            if (d < -0.999999f)
            {
                Vector3 axis = Cross(new Vector3(1, 0, 0), f);
                if (axis.sqrMagnitude < 1e-6f) axis = Cross(new Vector3(0, 1, 0), f);
                return AngleAxis(180f, axis);
            }
            Vector3 c = Cross(f, t);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1 + d));
        }

        /// <summary>Rotation whose forward (Z) points along <paramref name="forward"/> and whose up lies towards Vector3.up.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            // A zero forward gives identity here with no message; Unity also returns identity but
            // logs that the look rotation viewing vector is zero.
            if (f.sqrMagnitude == 0) return identity;
            Vector3 r = Cross(new Vector3(0, 1, 0), f);
            if (r.sqrMagnitude < 1e-10f) return FromToRotation(new Vector3(0, 0, 1), f);
            r = r.normalized;
            Vector3 u = Cross(f, r);
            // Rotation matrix with columns r, u, f converted to a quaternion.
            double m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
            double tr = m00 + m11 + m22, qx, qy, qz, qw;
            if (tr > 0) { double s = Math.Sqrt(tr + 1) * 2; qw = s / 4; qx = (m21 - m12) / s; qy = (m02 - m20) / s; qz = (m10 - m01) / s; }
            else if (m00 > m11 && m00 > m22) { double s = Math.Sqrt(1 + m00 - m11 - m22) * 2; qw = (m21 - m12) / s; qx = s / 4; qy = (m01 + m10) / s; qz = (m02 + m20) / s; }
            else if (m11 > m22) { double s = Math.Sqrt(1 + m11 - m00 - m22) * 2; qw = (m02 - m20) / s; qx = (m01 + m10) / s; qy = s / 4; qz = (m12 + m21) / s; }
            else { double s = Math.Sqrt(1 + m22 - m00 - m11) * 2; qw = (m10 - m01) / s; qx = (m02 + m20) / s; qy = (m12 + m21) / s; qz = s / 4; }
            return Normalize(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float n = rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w;
            if (n <= 0) return identity;
            return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
        }

        /// <summary>Component-wise interpolation along the shorter way, t clamped to 0..1, result normalised.</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1f : 1f, u = 1 - t;
            return Normalize(new Quaternion(u * a.x + s * t * b.x, u * a.y + s * t * b.y, u * a.z + s * t * b.z, u * a.w + s * t * b.w));
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            Quaternion q = rotation;
            // v' = v + 2w(q x v) + 2 q x (q x v)
            float cx = q.y * point.z - q.z * point.y, cy = q.z * point.x - q.x * point.z, cz = q.x * point.y - q.y * point.x;
            float ccx = q.y * cz - q.z * cy, ccy = q.z * cx - q.x * cz, ccz = q.x * cy - q.y * cx;
            return new Vector3(point.x + 2 * (q.w * cx + ccx), point.y + 2 * (q.w * cy + ccy), point.z + 2 * (q.w * cz + ccz));
        }

        static Quaternion Mul(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        static Quaternion Normalize(Quaternion q)
        {
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m < 1e-6f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        /// <summary>Exact component equality (as the engine's Equals).</summary>
        public bool Equals(Quaternion other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        public override bool Equals(object other) => other is Quaternion q && Equals(q);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }
}
