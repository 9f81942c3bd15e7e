// Stand-in for the Unity engine (UnityEngine): Random, seeded pseudo-random numbers.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        // Reseeds the generator (EngineHost.Reset uses it so runs repeat).
        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static int seed { set { InitState(value); } }

        // Integer range: min inclusive, max exclusive (min when max <= min).
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return rng.Next(min, max);
        }

        // Float range: both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (float)rng.NextDouble() * (max - min);
        }

        public static float value { get { return (float)rng.NextDouble(); } }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
        }

        public static Quaternion rotation
        {
            get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
        }
    }
}
