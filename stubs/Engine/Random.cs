// Stand-in for the engine's Random: a plain replacement so the game's scripts run outside the engine.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static int s_Seed = Environment.TickCount;
        private static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed
        {
            get => s_Seed;
            set
            {
                s_Seed = value;
                s_Rng = new System.Random(value);
            }
        }

        // Max excluded; min returned when they are equal.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + (long)(s_Rng.NextDouble() * ((long)max - min)));
            }
            if (min > max)
            {
                return (int)(min - (long)(s_Rng.NextDouble() * ((long)min - max)));
            }
            return min;
        }

        // Max included.
        public static float Range(float min, float max)
        {
            float t = value;
            return min * (1f - t) + max * t;
        }

        public static float value => s_Rng.Next(0, 0x1000001) / 16777216f;

        public static Quaternion rotation
        {
            get
            {
                float u1 = (float)s_Rng.NextDouble();
                float a = (float)s_Rng.NextDouble() * 2f * MathF.PI;
                float b = (float)s_Rng.NextDouble() * 2f * MathF.PI;
                float s1 = MathF.Sqrt(1f - u1);
                float s2 = MathF.Sqrt(u1);
                return new Quaternion(s1 * MathF.Sin(a), s1 * MathF.Cos(a), s2 * MathF.Sin(b), s2 * MathF.Cos(b));
            }
        }

        private static float Signed() => (float)(s_Rng.NextDouble() * 2.0 - 1.0);
    }
}
