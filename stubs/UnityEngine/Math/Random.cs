// Stand-in for UnityEngine's Random (engine not available here). Seedable through InitState for reproducible runs.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random sRng = new System.Random();

        /// <summary>Restarts the generator from <paramref name="seed"/>; the same seed gives the same sequence.</summary>
        public static void InitState(int seed) => sRng = new System.Random(seed);

        /// <summary>Uniform in 0..1 (both ends inclusive).</summary>
        public static float value => (float)(sRng.Next(0x1000001) / (double)0x1000000);

        /// <summary>Integer in [min, max); min when equal; (max, min] when max &lt; min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(sRng.NextDouble() * ((long)maxExclusive - minInclusive)));
            return (int)(maxExclusive + 1 + (long)(sRng.NextDouble() * ((long)minInclusive - maxExclusive)));
        }

        /// <summary>Float in [min, max] (both inclusive).</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>Uniformly distributed point inside (or on) the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = sRng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(value);
                return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
            }
        }
    }
}
