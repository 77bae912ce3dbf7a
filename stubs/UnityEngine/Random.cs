// Stand-in for UnityEngine.Random (Unity engine random numbers): only the members the game calls.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();
        private static int _seed;

        public static int seed
        {
            get { return _seed; }
            set
            {
                _seed = value;
                // A given seed yields a different sequence here than in Unity, whose own generator
                // is not System.Random.
                _random = new System.Random(value);
            }
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return (float)(_random.Next() / (double)(int.MaxValue - 1)); }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min included, max excluded (max == min gives min).
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + (long)(_random.NextDouble() * ((long)max - min)));
            }
            if (min == max)
            {
                return min;
            }
            return (int)(min - (long)(_random.NextDouble() * ((long)min - max)));
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = MathF.Sqrt(MathF.Max(0f, 1f - z * z));
                return new Vector3(r * MathF.Cos(angle), r * MathF.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * MathF.Cbrt(value); }
        }

        public static Quaternion rotation
        {
            get
            {
                float u1 = value;
                float u2 = Range(0f, 2f * Mathf.PI);
                float u3 = Range(0f, 2f * Mathf.PI);
                float a = MathF.Sqrt(1f - u1);
                float b = MathF.Sqrt(u1);
                return new Quaternion(a * MathF.Sin(u2), a * MathF.Cos(u2), b * MathF.Sin(u3), b * MathF.Cos(u3));
            }
        }
    }
}
