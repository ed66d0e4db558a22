// Stand-in for Unity 4's Random (UnityEngine): a seedable System.Random.
using System;

namespace UnityEngine {
    public static class Random {
        static int currentSeed = Environment.TickCount;
        static System.Random rng = new System.Random(currentSeed);

        // setting the seed restarts the sequence
        public static int seed {
            get { return currentSeed; }
            set { currentSeed = value; rng = new System.Random(value); }
        }

        // 0..1 inclusive
        public static float value { get { return (float)(rng.Next(0x1000001) / (double)0x1000000); } }

        // max exclusive (min when the range is empty)
        public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

        // min..max inclusive
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
