// Stand-in for the Unity engine: Random over one System.Random (its own sequence, not Unity's).
// Range(int, int) excludes the top, Range(float, float) and value include it.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // 0..1, both ends included.
        public static float value => (float)(rng.Next(0x1000001) / (double)0x1000000);

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
            {
                return minInclusive + rng.Next(maxExclusive - minInclusive);
            }
            return maxExclusive == minInclusive ? minInclusive : minInclusive - rng.Next(minInclusive - maxExclusive);
        }
    }
}
