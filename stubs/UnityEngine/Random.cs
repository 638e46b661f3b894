// Stand-in for UnityEngine.Random, written for this project's host; not Unity's code.
// Seeded with a fixed number (and again on Engine.Reset) so runs repeat; InitState sets the seed.
namespace UnityEngine {
    public static class Random {
        public const int DefaultSeed = 12345;
        static System.Random rng = new System.Random(DefaultSeed);

        static Random() {
            Engine.onReset += () => InitState(DefaultSeed);
        }

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // 0..1, both ends included.
        public static float value { get { return (float)(rng.Next(0, 0x1000001) / (double)0x1000000); } }

        // min included, max included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min included, max excluded (unless they are equal); min > max counts down from min.
        public static int Range(int min, int max) {
            if (min == max) return min;
            if (min < max) return min + (int)(rng.NextDouble() * ((long)max - min));
            return min - (int)(rng.NextDouble() * ((long)min - max));
        }
    }
}
