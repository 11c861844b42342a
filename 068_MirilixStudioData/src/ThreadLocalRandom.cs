/*
 * Gives each thread its own Random, created the first time that thread uses it, so callers never
 * share one Random across threads.
 */
using System;

using System.Threading;

namespace Mirilix.Studio.Data
{
    public static class ThreadLocalRandom
    {
        private static int seed = Environment.TickCount;

        /// <summary>
        /// Each thread's seed is the tick count captured at type initialization, raised by one
        /// atomic increment per new thread, so threads created in the same tick still get distinct
        /// seeds.
        /// </summary>
        private static readonly ThreadLocal<Random> randomWrapper = 
            new ThreadLocal<Random>(() =>
                new Random(Interlocked.Increment(ref seed))
            );

        public static Random Instance { get { return randomWrapper.Value; } }

        public static int Next()
        {
            return Instance.Next();
        }

        public static int Next(int maxValue)
        {
            return Instance.Next(maxValue);
        }

        public static int Next(int minValue, int maxValue)
        {
            return Instance.Next(minValue, maxValue);
        }

        public static double NextDouble()
        {
            return Instance.NextDouble();
        }

        public static void NextBytes(byte[] buffer)
        {
            Instance.NextBytes(buffer);
        }
    }
}
