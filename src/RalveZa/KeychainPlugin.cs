using System.Runtime.InteropServices;
using UnityEngine;

namespace RalveZa
{
    public class KeychainPlugin
    {
        [DllImport("__Internal", EntryPoint = "getDeviceId")]
        private static extern string getDeviceId();

        [DllImport("__Internal", EntryPoint = "setDeviceId")]
        private static extern void setDeviceId(string key);

        public KeychainPlugin()
        {
        }

        public static string GetDeviceId()
        {
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                #if UNITY_IOS
                return getDeviceId();
                #endif
            }
            if(Application.platform == RuntimePlatform.Android)
            {
                return string.Empty;
            }
            return string.Empty;
        }

        public static void SetDeviceId(string key)
        {
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                #if UNITY_IOS
                setDeviceId(key);
                #endif
            }
            if(Application.platform == RuntimePlatform.Android)
            {
            }
        }
    }
}
