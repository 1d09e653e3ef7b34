// Stand-in for UnityEngine's Matrix4x4 (engine not available here). Field mRC is row R, column C; vectors are columns.
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;

        public static Vector4 operator *(Matrix4x4 lhs, Vector4 vector) => new Vector4(
            lhs.m00 * vector.x + lhs.m01 * vector.y + lhs.m02 * vector.z + lhs.m03 * vector.w,
            lhs.m10 * vector.x + lhs.m11 * vector.y + lhs.m12 * vector.z + lhs.m13 * vector.w,
            lhs.m20 * vector.x + lhs.m21 * vector.y + lhs.m22 * vector.z + lhs.m23 * vector.w,
            lhs.m30 * vector.x + lhs.m31 * vector.y + lhs.m32 * vector.z + lhs.m33 * vector.w);

        /// <summary>Translation * rotation * scale (for the scene graph's transform matrices).</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 cx = q * new Vector3(s.x, 0, 0), cy = q * new Vector3(0, s.y, 0), cz = q * new Vector3(0, 0, s.z);
            return new Matrix4x4
            {
                m00 = cx.x, m01 = cy.x, m02 = cz.x, m03 = pos.x,
                m10 = cx.y, m11 = cy.y, m12 = cz.y, m13 = pos.y,
                m20 = cx.z, m21 = cy.z, m22 = cz.z, m23 = pos.z,
                m33 = 1
            };
        }

        /// <summary>The inverse matrix (all zeros when the matrix is singular).</summary>
        public Matrix4x4 inverse
        {
            get
            {
                double[,] a = { { m00, m01, m02, m03 }, { m10, m11, m12, m13 }, { m20, m21, m22, m23 }, { m30, m31, m32, m33 } };
                var inv = new double[4, 4];
                for (int i = 0; i < 4; i++) inv[i, i] = 1;
                for (int c = 0; c < 4; c++)
                {
                    int p = c;
                    for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                    if (Math.Abs(a[p, c]) < 1e-12) return default;
                    for (int k = 0; k < 4; k++) { (a[c, k], a[p, k]) = (a[p, k], a[c, k]); (inv[c, k], inv[p, k]) = (inv[p, k], inv[c, k]); }
                    double d = a[c, c];
                    for (int k = 0; k < 4; k++) { a[c, k] /= d; inv[c, k] /= d; }
                    for (int r = 0; r < 4; r++)
                    {
                        if (r == c || a[r, c] == 0) continue;
                        double f = a[r, c];
                        for (int k = 0; k < 4; k++) { a[r, k] -= f * a[c, k]; inv[r, k] -= f * inv[c, k]; }
                    }
                }
                float g(int r, int c) => (float)inv[r, c];
                return new Matrix4x4
                {
                    m00 = g(0, 0), m01 = g(0, 1), m02 = g(0, 2), m03 = g(0, 3),
                    m10 = g(1, 0), m11 = g(1, 1), m12 = g(1, 2), m13 = g(1, 3),
                    m20 = g(2, 0), m21 = g(2, 1), m22 = g(2, 2), m23 = g(2, 3),
                    m30 = g(3, 0), m31 = g(3, 1), m32 = g(3, 2), m33 = g(3, 3)
                };
            }
        }
    }
}
