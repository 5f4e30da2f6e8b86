// Stand-in of the Unity engine (not rebuilt): UnityEngine.Random, seedable.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }

        public static float value { get { return (float)generator.NextDouble(); } }

        // Both ends included, as Unity's float Range.
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }

        // The upper end excluded, as Unity's int Range.
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
    }
}
