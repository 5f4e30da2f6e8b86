// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs: keeps its values in the engine's PlayerPrefs,
// under the same keys, and holds the crypto key set on it.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static string cryptoKey { get; private set; }

        public static void SetNewCryptoKey(string newKey)
        {
            cryptoKey = newKey;
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static int GetInt(string key)
        {
            return PlayerPrefs.GetInt(key, 0);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static string GetString(string key)
        {
            return PlayerPrefs.GetString(key, string.Empty);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }
    }
}
