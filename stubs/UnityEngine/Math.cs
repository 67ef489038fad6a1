// Stand-in for Unity's maths types (Vector2, Vector3, Quaternion, Color, Rect, Mathf, Random): not
// Unity, only the members that src/ and the example call.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : new Vector3();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        internal static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var n = axis.normalized;
            float half = angle * Mathf.Deg2Rad / 2, sin = MathF.Sin(half);
            return new Quaternion(n.x * sin, n.y * sin, n.z * sin, MathF.Cos(half));
        }

        /// <summary>Z, then X, then Y, in degrees.</summary>
        public static Quaternion Euler(Vector3 e) =>
            AngleAxis(e.y, new Vector3(0, 1)) * AngleAxis(e.x, new Vector3(1, 0)) * AngleAxis(e.z, Vector3.forward);

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            var dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            float wa = 1 - t, wb = t;
            if (dot < 0.9995f)
            {
                float angle = MathF.Acos(dot), sin = MathF.Sin(angle);
                wa = MathF.Sin((1 - t) * angle) / sin;
                wb = MathF.Sin(t * angle) / sin;
            }
            var q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
            var length = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color green => new Color(0, 1, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public struct Rect
    {
        /// <summary>
        /// All arguments are ignored and nothing is stored, unlike Unity's Rect.
        /// </summary>
        public Rect(float x, float y, float width, float height) { }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180f / MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>The max is excluded.</summary>
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;

        /// <summary>
        /// NextDouble is below 1, so max is never returned here, while Unity's float Range includes
        /// max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        /// <summary>
        /// The x and y of a uniform point in the ball are taken, so points crowd toward the centre,
        /// while Unity's insideUnitCircle is uniform over the disc.
        /// </summary>
        public static Vector2 insideUnitCircle => insideUnitSphere;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.magnitude <= 1)
                    {
                        return v;
                    }
                }
            }
        }
    }
}
