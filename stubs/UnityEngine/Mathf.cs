// Stand-in for UnityEngine.Mathf (Unity engine math): only the members the game calls.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = 3.14159274f;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Repeat(float t, float length)
        {
            return Clamp(t - MathF.Floor(t / length) * length, 0f, length);
        }

        public static float Sin(float f)
        {
            return MathF.Sin(f);
        }

        public static float Cos(float f)
        {
            return MathF.Cos(f);
        }

        public static float Tan(float f)
        {
            return MathF.Tan(f);
        }

        public static float Pow(float f, float p)
        {
            return MathF.Pow(f, p);
        }

        public static int FloorToInt(float f)
        {
            return (int)MathF.Floor(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)MathF.Ceiling(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)MathF.Round(f);
        }

        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Max(1E-06f * Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
        }
    }
}
