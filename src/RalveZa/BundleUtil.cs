/*
 * Maps a RuntimePlatform to a build target name for four player platforms.
 */
using UnityEngine;

namespace RalveZa
{
    public class BundleUtil
    {
        public static string GetRuntimePlaformToBuildTarget(RuntimePlatform platform)
        {
            switch(platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.OSXPlayer:
                    return "StandaloneOSXIntel64";
                case RuntimePlatform.WindowsPlayer:
                    return "StandaloneWindows64";
                // Any other platform, editor ones included, is logged and yields an empty string,
                // so callers must treat an empty result as unmapped.
                default:
                    Logger.Error("RuntimePlaformToBuildTarget: unknown runtime platform " + platform);
                    break;
            }

            return string.Empty;
        }
    }
}
