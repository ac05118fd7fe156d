// Stand-in for UnityEngine.Random (engine random numbers): backed by System.Random; the host may seed it.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        static Random()
        {
            EngineHost.Resetting += Reset;
        }

        // Host hook: a fresh generator (random seed) when the engine is reset.
        internal static void Reset()
        {
            rng = new System.Random();
        }

        // Host hook: makes the following numbers repeatable.
        internal static void SetSeed(int seed)
        {
            rng = new System.Random(seed);
        }

        // A number in 0..1, both ends included.
        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

        // A number in min..max, both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // An integer from min up to, but not including, max (min when they are equal).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
            {
                return (int)rng.NextInt64(minInclusive, maxExclusive);
            }
            if (maxExclusive < minInclusive)
            {
                return (int)(minInclusive - rng.NextInt64(0, (long)minInclusive - maxExclusive));
            }
            return minInclusive;
        }
    }
}
