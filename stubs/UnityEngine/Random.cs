// Stand-in for the Unity engine: Random.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        // A value in [0, 1], both ends included.
        public static float value => generator.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        // A value in [min, max), or min when max <= min.
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);

        // A value between min and max, both included.
        public static float Range(float min, float max)
        {
            float result = min + (max - min) * value;
            return Mathf.Clamp(result, Mathf.Min(min, max), Mathf.Max(min, max));
        }
    }
}
