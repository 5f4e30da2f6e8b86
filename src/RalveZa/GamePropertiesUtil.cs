/*
 * Builds property dictionaries from three separate sources: a shared defaults file, two
 * PlayerPrefs overrides, and a per-user file read only in debug builds. The methods keep no state,
 * and callers decide how the dictionaries are combined.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace RalveZa
{
    public static class GamePropertiesUtil
    {
        public static Dictionary<string, string> GetDefaultProperties()
        {
            string filename = "Data/Properties/default.properties";
            return PropertiesUtil.LoadDictionary(filename);
        }

        public static Dictionary<string, string> GetPlayerPrefProperties()
        {
            Dictionary<string, string> overrideProperties = new Dictionary<string, string>();

            // A key is copied only when PlayerPrefs holds it, so the result can be empty but is
            // never null.
            if (PlayerPrefs.HasKey(PlayerPrefsString.SERVER_HOST.key))
            {
                overrideProperties["server.host"] = PlayerPrefs.GetString(PlayerPrefsString.SERVER_HOST.key);
            }

            if (PlayerPrefs.HasKey(PlayerPrefsString.DATA_BRANCH.key))
            {
                overrideProperties["data.branch"] = PlayerPrefs.GetString(PlayerPrefsString.DATA_BRANCH.key);
            }

            return overrideProperties;
        }

        public static Dictionary<string, string> GetUserProperties()
        {
            // Release builds return null rather than an empty dictionary, so callers must check
            // for it.
            if (Debug.isDebugBuild)
            {
                string filename = "Data/Properties/" + ApplicationUtil.UserName + ".properties";
                return PropertiesUtil.LoadDictionary(filename);
            }

            return null;
        }
    }
}
