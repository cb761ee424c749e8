// Stand-in for Unity (UnityEngine): Random (seedable; host may set Random.seed for repeatable runs)
using System;

namespace UnityEngine {
    public static class Random {
        static int s_Seed = Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }

        public static float value { get { return (float)s_Rng.NextDouble(); } }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static int Range(int min, int max) {
            if (min == max) return min;
            return min < max ? s_Rng.Next(min, max) : min - s_Rng.Next(0, min - max);
        }
    }
}
