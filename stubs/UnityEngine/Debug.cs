// Stand-in of the Unity engine (not rebuilt): UnityEngine.Debug, to the console.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes logs to standard output and errors to standard error, ignoring context; isDebugBuild
    /// is always false.
    /// </summary>
    public static class Debug
    {
        // A release player.
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }
}
