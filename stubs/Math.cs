// Stand-in for the XNA Framework 3.1 maths types (Microsoft.Xna.Framework): vectors, matrices,
// colours, rectangles, bounding spheres and player indices, all computed for real. Matrices use
// XNA's row-vector convention, so World = Scale * Rotation * Translation.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The four controller slots.
    /// </summary>
    public enum PlayerIndex
    {
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3
    }

    #region MathHelper
    /// <summary>
    /// Common single-precision helpers.
    /// </summary>
    public static class MathHelper
    {
        public static float ToRadians(float degrees)
        {
            return (float)(degrees * Math.PI / 180.0);
        }

        public static float Clamp(float value, float min, float max)
        {
            value = (value > max) ? max : value;
            value = (value < min) ? min : value;
            return value;
        }
    }
    #endregion

    #region Vector2
    /// <summary>
    /// Two-component vector.
    /// </summary>
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 One { get { return new Vector2(1f, 1f); } }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        public void Normalize()
        {
            float inverse = 1f / Length();
            X *= inverse;
            Y *= inverse;
        }

        public static Vector2 operator +(Vector2 value1, Vector2 value2)
        {
            return new Vector2(value1.X + value2.X, value1.Y + value2.Y);
        }

        public static Vector2 operator -(Vector2 value1, Vector2 value2)
        {
            return new Vector2(value1.X - value2.X, value1.Y - value2.Y);
        }

        public static Vector2 operator /(Vector2 value, float divider)
        {
            return new Vector2(value.X / divider, value.Y / divider);
        }

        public static bool operator ==(Vector2 value1, Vector2 value2)
        {
            return value1.X == value2.X && value1.Y == value2.Y;
        }

        public static bool operator !=(Vector2 value1, Vector2 value2)
        {
            return !(value1 == value2);
        }

        public bool Equals(Vector2 other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2 && this == (Vector2)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397);
        }
    }
    #endregion

    #region Vector3
    /// <summary>
    /// Three-component vector. Forward is -Z, as in XNA's right-handed space.
    /// </summary>
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 One { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 Up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 Backward { get { return new Vector3(0f, 0f, 1f); } }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public void Normalize()
        {
            float inverse = 1f / Length();
            X *= inverse;
            Y *= inverse;
            Z *= inverse;
        }

        public static Vector3 Normalize(Vector3 value)
        {
            value.Normalize();
            return value;
        }

        public static float Distance(Vector3 value1, Vector3 value2)
        {
            return (value1 - value2).Length();
        }

        public static float Dot(Vector3 vector1, Vector3 vector2)
        {
            return vector1.X * vector2.X + vector1.Y * vector2.Y + vector1.Z * vector2.Z;
        }

        public static Vector3 Cross(Vector3 vector1, Vector3 vector2)
        {
            return new Vector3(vector1.Y * vector2.Z - vector1.Z * vector2.Y,
                               vector1.Z * vector2.X - vector1.X * vector2.Z,
                               vector1.X * vector2.Y - vector1.Y * vector2.X);
        }

        public static Vector3 operator +(Vector3 value1, Vector3 value2)
        {
            return new Vector3(value1.X + value2.X, value1.Y + value2.Y, value1.Z + value2.Z);
        }

        public static Vector3 operator -(Vector3 value1, Vector3 value2)
        {
            return new Vector3(value1.X - value2.X, value1.Y - value2.Y, value1.Z - value2.Z);
        }

        public static Vector3 operator *(Vector3 value, float scaleFactor)
        {
            return new Vector3(value.X * scaleFactor, value.Y * scaleFactor, value.Z * scaleFactor);
        }

        public static bool operator ==(Vector3 value1, Vector3 value2)
        {
            return value1.X == value2.X && value1.Y == value2.Y && value1.Z == value2.Z;
        }

        public static bool operator !=(Vector3 value1, Vector3 value2)
        {
            return !(value1 == value2);
        }

        public bool Equals(Vector3 other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3 && this == (Vector3)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        }
    }
    #endregion

    #region Matrix
    /// <summary>
    /// 4x4 matrix, row-major, used with row vectors (translation in M41..M43).
    /// </summary>
    [Serializable]
    public struct Matrix : IEquatable<Matrix>
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14,
                      float m21, float m22, float m23, float m24,
                      float m31, float m32, float m33, float m34,
                      float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        public static Matrix Identity
        {
            get
            {
                return new Matrix(1f, 0f, 0f, 0f,
                                  0f, 1f, 0f, 0f,
                                  0f, 0f, 1f, 0f,
                                  0f, 0f, 0f, 1f);
            }
        }

        public static Matrix CreateScale(float scale)
        {
            return CreateScale(scale, scale, scale);
        }

        public static Matrix CreateScale(float xScale, float yScale, float zScale)
        {
            Matrix result = Identity;
            result.M11 = xScale;
            result.M22 = yScale;
            result.M33 = zScale;
            return result;
        }

        public static Matrix CreateTranslation(float xPosition, float yPosition, float zPosition)
        {
            Matrix result = Identity;
            result.M41 = xPosition;
            result.M42 = yPosition;
            result.M43 = zPosition;
            return result;
        }

        public static Matrix CreateTranslation(Vector3 position)
        {
            return CreateTranslation(position.X, position.Y, position.Z);
        }

        public static Matrix CreateRotationX(float radians)
        {
            float c = (float)Math.Cos(radians);
            float s = (float)Math.Sin(radians);
            Matrix result = Identity;
            result.M22 = c;
            result.M23 = s;
            result.M32 = -s;
            result.M33 = c;
            return result;
        }

        public static Matrix CreateRotationY(float radians)
        {
            float c = (float)Math.Cos(radians);
            float s = (float)Math.Sin(radians);
            Matrix result = Identity;
            result.M11 = c;
            result.M13 = -s;
            result.M31 = s;
            result.M33 = c;
            return result;
        }

        public static Matrix CreateRotationZ(float radians)
        {
            float c = (float)Math.Cos(radians);
            float s = (float)Math.Sin(radians);
            Matrix result = Identity;
            result.M11 = c;
            result.M12 = s;
            result.M21 = -s;
            result.M22 = c;
            return result;
        }

        /// <summary>
        /// Roll about Z first, then pitch about X, then yaw about Y.
        /// </summary>
        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            return CreateRotationZ(roll) * CreateRotationX(pitch) * CreateRotationY(yaw);
        }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            Vector3 zAxis = Vector3.Normalize(cameraPosition - cameraTarget);
            Vector3 xAxis = Vector3.Normalize(Vector3.Cross(cameraUpVector, zAxis));
            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            return new Matrix(xAxis.X, yAxis.X, zAxis.X, 0f,
                              xAxis.Y, yAxis.Y, zAxis.Y, 0f,
                              xAxis.Z, yAxis.Z, zAxis.Z, 0f,
                              -Vector3.Dot(xAxis, cameraPosition), -Vector3.Dot(yAxis, cameraPosition), -Vector3.Dot(zAxis, cameraPosition), 1f);
        }

        /// <summary>
        /// Unlike XNA, whose CreatePerspectiveFieldOfView throws ArgumentOutOfRangeException when
        /// the field of view is not between 0 and pi, when either plane distance is zero or
        /// negative, or when the near distance is not below the far one, this stub checks none of
        /// these and builds the matrix from whatever it is given.
        /// </summary>
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            float yScale = 1f / (float)Math.Tan(fieldOfView * 0.5f);
            float xScale = yScale / aspectRatio;
            Matrix result = new Matrix();
            result.M11 = xScale;
            result.M22 = yScale;
            result.M33 = farPlaneDistance / (nearPlaneDistance - farPlaneDistance);
            result.M34 = -1f;
            result.M43 = nearPlaneDistance * farPlaneDistance / (nearPlaneDistance - farPlaneDistance);
            return result;
        }

        public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top, float zNearPlane, float zFarPlane)
        {
            Matrix result = Identity;
            result.M11 = 2f / (right - left);
            result.M22 = 2f / (top - bottom);
            result.M33 = 1f / (zNearPlane - zFarPlane);
            result.M41 = (left + right) / (left - right);
            result.M42 = (top + bottom) / (bottom - top);
            result.M43 = zNearPlane / (zNearPlane - zFarPlane);
            return result;
        }

        /// <summary>
        /// Element by element linear interpolation from matrix1 (amount 0) to matrix2 (amount 1).
        /// </summary>
        public static Matrix Lerp(Matrix matrix1, Matrix matrix2, float amount)
        {
            float[] a = matrix1.ToArray();
            float[] b = matrix2.ToArray();
            for (int i = 0; i < 16; i++)
                a[i] += (b[i] - a[i]) * amount;
            return new Matrix(a[0], a[1], a[2], a[3], a[4], a[5], a[6], a[7],
                              a[8], a[9], a[10], a[11], a[12], a[13], a[14], a[15]);
        }

        float[] ToArray()
        {
            return new float[] { M11, M12, M13, M14, M21, M22, M23, M24,
                                 M31, M32, M33, M34, M41, M42, M43, M44 };
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            Matrix r;
            r.M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41;
            r.M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42;
            r.M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43;
            r.M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44;
            r.M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41;
            r.M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42;
            r.M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43;
            r.M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44;
            r.M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41;
            r.M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42;
            r.M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43;
            r.M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44;
            r.M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41;
            r.M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42;
            r.M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43;
            r.M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44;
            return r;
        }

        public static bool operator ==(Matrix a, Matrix b)
        {
            return a.M11 == b.M11 && a.M12 == b.M12 && a.M13 == b.M13 && a.M14 == b.M14 &&
                   a.M21 == b.M21 && a.M22 == b.M22 && a.M23 == b.M23 && a.M24 == b.M24 &&
                   a.M31 == b.M31 && a.M32 == b.M32 && a.M33 == b.M33 && a.M34 == b.M34 &&
                   a.M41 == b.M41 && a.M42 == b.M42 && a.M43 == b.M43 && a.M44 == b.M44;
        }

        public static bool operator !=(Matrix a, Matrix b)
        {
            return !(a == b);
        }

        public bool Equals(Matrix other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Matrix && this == (Matrix)obj;
        }

        public override int GetHashCode()
        {
            return M11.GetHashCode() ^ M22.GetHashCode() ^ M33.GetHashCode() ^ M44.GetHashCode() ^
                   M41.GetHashCode() ^ M42.GetHashCode() ^ M43.GetHashCode();
        }
    }
    #endregion

    #region Color
    /// <summary>
    /// 32-bit RGBA colour.
    /// </summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        private byte r;
        private byte g;
        private byte b;
        private byte a;

        public Color(byte r, byte g, byte b)
            : this(r, g, b, (byte)255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public byte R { get { return r; } set { r = value; } }
        public byte G { get { return g; } set { g = value; } }
        public byte B { get { return b; } set { b = value; } }
        public byte A { get { return a; } set { a = value; } }

        public static Color TransparentBlack { get { return new Color(0, 0, 0, 0); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color Silver { get { return new Color(192, 192, 192); } }
        public static Color Pink { get { return new Color(255, 192, 203); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }

        /// <summary>
        /// The name of the named colour with the same red, green and blue (alpha ignored), or
        /// "#RRGGBB" when there is none.
        /// </summary>
        internal string Name
        {
            get
            {
                string[] names = new string[] { "White", "Black", "Red", "Green", "Yellow", "Gray", "Silver", "Pink", "CornflowerBlue" };
                Color[] colors = new Color[] { White, Black, Red, Green, Yellow, Gray, Silver, Pink, CornflowerBlue };
                for (int i = 0; i < colors.Length; i++)
                {
                    if (colors[i].r == r && colors[i].g == g && colors[i].b == b)
                    {
                        return names[i];
                    }
                }
                return string.Format("#{0:X2}{1:X2}{2:X2}", r, g, b);
            }
        }

        public static bool operator ==(Color a, Color b)
        {
            return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
        }

        public static bool operator !=(Color a, Color b)
        {
            return !(a == b);
        }

        public bool Equals(Color other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Color && this == (Color)obj;
        }

        public override int GetHashCode()
        {
            return (r << 24) | (g << 16) | (b << 8) | a;
        }
    }
    #endregion

    #region Rectangle
    /// <summary>
    /// Integer rectangle given by its top-left corner and size.
    /// </summary>
    [Serializable]
    public struct Rectangle : IEquatable<Rectangle>
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public static bool operator ==(Rectangle a, Rectangle b)
        {
            return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height;
        }

        public static bool operator !=(Rectangle a, Rectangle b)
        {
            return !(a == b);
        }

        public bool Equals(Rectangle other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Rectangle && this == (Rectangle)obj;
        }

        public override int GetHashCode()
        {
            return X ^ (Y << 8) ^ (Width << 16) ^ (Height << 24);
        }
    }
    #endregion

    #region BoundingSphere
    /// <summary>
    /// Sphere given by centre and radius.
    /// </summary>
    [Serializable]
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }
    }
    #endregion
}
