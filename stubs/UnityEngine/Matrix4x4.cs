// Stand-in for UnityEngine.Matrix4x4 (Unity engine math): transforms and projections for the other stand-ins.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00;
        public float m10;
        public float m20;
        public float m30;
        public float m01;
        public float m11;
        public float m21;
        public float m31;
        public float m02;
        public float m12;
        public float m22;
        public float m32;
        public float m03;
        public float m13;
        public float m23;
        public float m33;

        public static Matrix4x4 zero
        {
            get { return new Matrix4x4(); }
        }

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f;
                m.m11 = 1f;
                m.m22 = 1f;
                m.m33 = 1f;
                return m;
            }
        }

        public float this[int row, int column]
        {
            get { return this[row + column * 4]; }
            set { this[row + column * 4] = value; }
        }

        // Column-major index, as Unity: index = row + column * 4.
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00;
                    case 1: return m10;
                    case 2: return m20;
                    case 3: return m30;
                    case 4: return m01;
                    case 5: return m11;
                    case 6: return m21;
                    case 7: return m31;
                    case 8: return m02;
                    case 9: return m12;
                    case 10: return m22;
                    case 11: return m32;
                    case 12: return m03;
                    case 13: return m13;
                    case 14: return m23;
                    case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break;
                    case 1: m10 = value; break;
                    case 2: m20 = value; break;
                    case 3: m30 = value; break;
                    case 4: m01 = value; break;
                    case 5: m11 = value; break;
                    case 6: m21 = value; break;
                    case 7: m31 = value; break;
                    case 8: m02 = value; break;
                    case 9: m12 = value; break;
                    case 10: m22 = value; break;
                    case 11: m32 = value; break;
                    case 12: m03 = value; break;
                    case 13: m13 = value; break;
                    case 14: m23 = value; break;
                    case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public Matrix4x4 transpose
        {
            get
            {
                Matrix4x4 t = new Matrix4x4();
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        t[r, c] = this[c, r];
                    }
                }
                return t;
            }
        }

        public float determinant
        {
            get
            {
                float s0 = m00 * m11 - m10 * m01;
                float s1 = m00 * m12 - m10 * m02;
                float s2 = m00 * m13 - m10 * m03;
                float s3 = m01 * m12 - m11 * m02;
                float s4 = m01 * m13 - m11 * m03;
                float s5 = m02 * m13 - m12 * m03;
                float c5 = m22 * m33 - m32 * m23;
                float c4 = m21 * m33 - m31 * m23;
                float c3 = m21 * m32 - m31 * m22;
                float c2 = m20 * m33 - m30 * m23;
                float c1 = m20 * m32 - m30 * m22;
                float c0 = m20 * m31 - m30 * m21;
                return s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
            }
        }

        // The inverse by cofactors; a singular matrix gives the zero matrix.
        public Matrix4x4 inverse
        {
            get
            {
                float s0 = m00 * m11 - m10 * m01;
                float s1 = m00 * m12 - m10 * m02;
                float s2 = m00 * m13 - m10 * m03;
                float s3 = m01 * m12 - m11 * m02;
                float s4 = m01 * m13 - m11 * m03;
                float s5 = m02 * m13 - m12 * m03;
                float c5 = m22 * m33 - m32 * m23;
                float c4 = m21 * m33 - m31 * m23;
                float c3 = m21 * m32 - m31 * m22;
                float c2 = m20 * m33 - m30 * m23;
                float c1 = m20 * m32 - m30 * m22;
                float c0 = m20 * m31 - m30 * m21;
                float det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
                if (det == 0f)
                {
                    return zero;
                }
                float k = 1f / det;
                Matrix4x4 b = new Matrix4x4();
                b.m00 = (m11 * c5 - m12 * c4 + m13 * c3) * k;
                b.m01 = (-m01 * c5 + m02 * c4 - m03 * c3) * k;
                b.m02 = (m31 * s5 - m32 * s4 + m33 * s3) * k;
                b.m03 = (-m21 * s5 + m22 * s4 - m23 * s3) * k;
                b.m10 = (-m10 * c5 + m12 * c2 - m13 * c1) * k;
                b.m11 = (m00 * c5 - m02 * c2 + m03 * c1) * k;
                b.m12 = (-m30 * s5 + m32 * s2 - m33 * s1) * k;
                b.m13 = (m20 * s5 - m22 * s2 + m23 * s1) * k;
                b.m20 = (m10 * c4 - m11 * c2 + m13 * c0) * k;
                b.m21 = (-m00 * c4 + m01 * c2 - m03 * c0) * k;
                b.m22 = (m30 * s4 - m31 * s2 + m33 * s0) * k;
                b.m23 = (-m20 * s4 + m21 * s2 - m23 * s0) * k;
                b.m30 = (-m10 * c3 + m11 * c1 - m12 * c0) * k;
                b.m31 = (m00 * c3 - m01 * c1 + m02 * c0) * k;
                b.m32 = (-m30 * s3 + m31 * s1 - m32 * s0) * k;
                b.m33 = (m20 * s3 - m21 * s1 + m22 * s0) * k;
                return b;
            }
        }

        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            return m.inverse;
        }

        // Translation * Rotation * Scale.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 xAxis = q * new Vector3(s.x, 0f, 0f);
            Vector3 yAxis = q * new Vector3(0f, s.y, 0f);
            Vector3 zAxis = q * new Vector3(0f, 0f, s.z);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = xAxis.x;
            m.m10 = xAxis.y;
            m.m20 = xAxis.z;
            m.m01 = yAxis.x;
            m.m11 = yAxis.y;
            m.m21 = yAxis.z;
            m.m02 = zAxis.x;
            m.m12 = zAxis.y;
            m.m22 = zAxis.z;
            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        public static Matrix4x4 Translate(Vector3 vector)
        {
            return TRS(vector, Quaternion.identity, Vector3.one);
        }

        public static Matrix4x4 Rotate(Quaternion q)
        {
            return TRS(Vector3.zero, q, Vector3.one);
        }

        public static Matrix4x4 Scale(Vector3 vector)
        {
            return TRS(Vector3.zero, Quaternion.identity, vector);
        }

        // OpenGL-style projection (camera looks down -z, clip z in -1..1), as Unity's.
        public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
        {
            float f = 1f / MathF.Tan(fov * Mathf.Deg2Rad * 0.5f);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = f / aspect;
            m.m11 = f;
            m.m22 = (zFar + zNear) / (zNear - zFar);
            m.m23 = 2f * zFar * zNear / (zNear - zFar);
            m.m32 = -1f;
            return m;
        }

        public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            Matrix4x4 m = identity;
            m.m00 = 2f / (right - left);
            m.m11 = 2f / (top - bottom);
            m.m22 = -2f / (zFar - zNear);
            m.m03 = -(right + left) / (right - left);
            m.m13 = -(top + bottom) / (top - bottom);
            m.m23 = -(zFar + zNear) / (zFar - zNear);
            return m;
        }

        public Vector3 MultiplyPoint(Vector3 p)
        {
            float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
            float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
            float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            if (w == 0f)
            {
                return new Vector3(x, y, z);
            }
            return new Vector3(x / w, y / w, z / w);
        }

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(
                m00 * v.x + m01 * v.y + m02 * v.z,
                m10 * v.x + m11 * v.y + m12 * v.z,
                m20 * v.x + m21 * v.y + m22 * v.z);
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 m = new Matrix4x4();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
                }
            }
            return m;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
                m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
        }
    }
}
