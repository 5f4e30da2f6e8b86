using System.Runtime.InteropServices;
using UnityEngine;

namespace RalveZa
{
    public class GameToAppBridgePlugin
    {
        public GameToAppBridgePlugin()
        {
        }

#if UNITY_IOS
        [DllImport("__Internal", EntryPoint = "GameToAppBridgePresentIntroViewController")]
        private static extern void presentIntroViewController();

        [DllImport("__Internal", EntryPoint = "GameToAppBridgeDismissViewController")]
        private static extern void dismissViewController();
#endif

        public static void BridgePresentIntroViewController()
        {
            #if UNITY_IOS
            presentIntroViewController();
            #endif
        }

        public static void BridgeDismissViewController()
        {
            #if UNITY_IOS
            dismissViewController();
            #endif
        }
    }
}
