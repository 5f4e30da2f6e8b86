// Stand-in of the Unity engine (not rebuilt): UnityEngine.Time, advanced by the player loop each frame.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        // With PlayerLoop.fixedTimeStep, real time is the frames' time too.
        public static float realtimeSinceStartup { get { return PlayerLoop.fixedTimeStep ? unscaledTime : (float)clock.Elapsed.TotalSeconds; } }

        internal static float levelLoadTime;
    }
}
