// Stand-in of the Unity engine (not rebuilt): UnityEngine.Application, the running player: the Android player (the
// platform whose services the program binds: billing, native dialogs, notifications, each a stand-in here), its
// folders (set by the host through PlayerLoop), and Quit, which ends the player loop.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return "RalveZa"; } }
        public static string persistentDataPath { get { return PlayerLoop.persistentDataPath; } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        // No browser here: the address is logged.
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit() { PlayerLoop.quitRequested = true; }
    }
}
