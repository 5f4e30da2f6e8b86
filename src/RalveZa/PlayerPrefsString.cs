/*
 * Declares the string-valued PlayerPrefs keys as static instances, each recorded in
 * PlayerPrefsKey<string>'s own key set when made, and reads stored text by raw key name.
 */
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The string PlayerPrefs keys.
    /// </summary>
    public class PlayerPrefsString : PlayerPrefsKey<string>
    {
        /// <summary>
        /// These are made in declaration order when the class is initialized, which the base class
        /// forces before its first key lookup.
        /// </summary>
        public static readonly PlayerPrefsString SERVER_HOST = new PlayerPrefsString("SERVER_HOST");
        public static readonly PlayerPrefsString DATA_BRANCH = new PlayerPrefsString("DATA_BRANCH");
        public static readonly PlayerPrefsString TURBO_SESSION_TOKEN = new PlayerPrefsString("TURBO_SESSION_TOKEN");
        public static readonly PlayerPrefsString SHOP_CURRENT_CARDS = new PlayerPrefsString("SHOP_CURRENT_CARDS");
        public static readonly PlayerPrefsString SHOP_CURRENT_CARDPRODUCTS = new PlayerPrefsString("SHOP_CURRENT_CARDPRODUCTS");
        public static readonly PlayerPrefsString SHOP_CURRENT_CARDPRODUCT_AVAILABILITY = new PlayerPrefsString("SHOP_CURRENT_CARDPRODUCT_AVAILABILITY");
        public static readonly PlayerPrefsString SHOP_RESTART_TIME = new PlayerPrefsString("SHOP_RESTART_TIME");
        public static readonly PlayerPrefsString OBSCURED_STRING = new PlayerPrefsString("OBSCURED_STRING");
        public static readonly PlayerPrefsString OBSCURED_PREFS = new PlayerPrefsString("OBSCURED_PREFS");
        public static readonly PlayerPrefsString ARMY_LINE = new PlayerPrefsString("ARMY_LINE");

        /// <summary>
        /// Private, so only the fields above exist; each passes its name to the base constructor
        /// that registers it.
        /// </summary>
        PlayerPrefsString(string key) : base(key)
        {
        }

        /// <summary>
        /// The stored text, or an empty string when the key holds none; never null.
        /// </summary>
        public static string GetValueSafe(string key)
        {
            // Takes a raw name, so it also reads keys not declared in this class; the default
            // argument is what a key with nothing stored yields.
            return PlayerPrefs.GetString(key, string.Empty);
        }
    }
}
