// Stand-in for Unity (UnityEngine): Random (seedable; host may set Random.seed for repeatable runs)
using System;

namespace UnityEngine {
    public static class Random {
        static int s_Seed = Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }
        public static void InitState(int seed) { Random.seed = seed; }

        public static float value { get { return (float)s_Rng.NextDouble(); } }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static int Range(int min, int max) {
            if (min == max) return min;
            return min < max ? s_Rng.Next(min, max) : min - s_Rng.Next(0, min - max);
        }

        public static Vector3 onUnitSphere {
            get {
                float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = (float)Math.Sqrt(1f - z * z);
                return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), z);
            }
        }
        public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); } }
        public static Vector2 insideUnitCircle {
            get { float a = Range(0f, Mathf.PI * 2f), r = (float)Math.Sqrt(value); return new Vector2(r * (float)Math.Cos(a), r * (float)Math.Sin(a)); }
        }
        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
