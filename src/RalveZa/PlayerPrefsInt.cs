/*
 * Declares the int-valued PlayerPrefs keys as static instances of this class. Making each one runs
 * the base constructor, which records its name in the key set of PlayerPrefsKey<int>, a set
 * separate from the float and string ones because each closed generic type has its own static
 * field. GetValue reads the stored int for one declared key through Unity's PlayerPrefs, while
 * IsSetAndActive tests any raw key name as an on/off flag.
 */
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The int PlayerPrefs keys. A flag is on when its key holds a value other than 0.
    /// </summary>
    public class PlayerPrefsInt : PlayerPrefsKey<int>
    {
        public static readonly PlayerPrefsInt GFX_SIMPLE = new PlayerPrefsInt("GFX_SIMPLE");
        public static readonly PlayerPrefsInt GFX_BLOOM = new PlayerPrefsInt("GFX_BLOOM");
        public static readonly PlayerPrefsInt GFX_BATTERY_SAVE = new PlayerPrefsInt("GFX_BATTERY_SAVE");
        public static readonly PlayerPrefsInt GFX_LOW_RES = new PlayerPrefsInt("GFX_LOW_RES");
        public static readonly PlayerPrefsInt GFX_MAX_FPS = new PlayerPrefsInt("GFX_MAX_FPS");
        public static readonly PlayerPrefsInt ANIM_FASTANIM = new PlayerPrefsInt("ANIM_FASTANIM");
        public static readonly PlayerPrefsInt AUDIO_MUSIC_ON = new PlayerPrefsInt("AUDIO_MUSIC_ON");
        public static readonly PlayerPrefsInt AUDIO_SOUNDFX_ON = new PlayerPrefsInt("AUDIO_SOUNDFX_ON");
        public static readonly PlayerPrefsInt QUALITY_SETTINGS_INITIALIZED = new PlayerPrefsInt("QUALITY_SETTINGS_INITIALIZED");
        public static readonly PlayerPrefsInt NETWORK_INFO_DIALOG = new PlayerPrefsInt("NETWORK_INFO_DIALOG");

        // Crypto keys of the obscured value types.
        public static readonly PlayerPrefsInt OBSCURED_BOOL = new PlayerPrefsInt("OBSCURED_BOOL");
        public static readonly PlayerPrefsInt OBSCURED_BYTE = new PlayerPrefsInt("OBSCURED_BYTE");
        public static readonly PlayerPrefsInt OBSCURED_CHAR = new PlayerPrefsInt("OBSCURED_CHAR");
        public static readonly PlayerPrefsInt OBSCURED_DECIMAL = new PlayerPrefsInt("OBSCURED_DECIMAL");
        public static readonly PlayerPrefsInt OBSCURED_DOUBLE = new PlayerPrefsInt("OBSCURED_DOUBLE");
        public static readonly PlayerPrefsInt OBSCURED_FLOAT = new PlayerPrefsInt("OBSCURED_FLOAT");
        public static readonly PlayerPrefsInt OBSCURED_INT = new PlayerPrefsInt("OBSCURED_INT");
        public static readonly PlayerPrefsInt OBSCURED_LONG = new PlayerPrefsInt("OBSCURED_LONG");
        public static readonly PlayerPrefsInt OBSCURED_QUATERNION = new PlayerPrefsInt("OBSCURED_QUATERNION");
        public static readonly PlayerPrefsInt OBSCURED_SBYTE = new PlayerPrefsInt("OBSCURED_SBYTE");
        public static readonly PlayerPrefsInt OBSCURED_SHORT = new PlayerPrefsInt("OBSCURED_SHORT");
        public static readonly PlayerPrefsInt OBSCURED_UINT = new PlayerPrefsInt("OBSCURED_UINT");
        public static readonly PlayerPrefsInt OBSCURED_ULONG = new PlayerPrefsInt("OBSCURED_ULONG");
        public static readonly PlayerPrefsInt OBSCURED_USHORT = new PlayerPrefsInt("OBSCURED_USHORT");
        public static readonly PlayerPrefsInt OBSCURED_VECTOR2 = new PlayerPrefsInt("OBSCURED_VECTOR2");
        public static readonly PlayerPrefsInt OBSCURED_VECTOR3 = new PlayerPrefsInt("OBSCURED_VECTOR3");

        /// <summary>
        /// Private, so the static fields above are the only instances. A repeated name would add
        /// nothing to the key set, since HashSet ignores duplicates.
        /// </summary>
        PlayerPrefsInt(string key) : base(key)
        {
        }

        /// <summary>
        /// Unity's GetInt returns 0 for a key that was never stored, so an unset key reads the same
        /// as a stored 0.
        /// </summary>
        public int GetValue()
        {
            return PlayerPrefs.GetInt(key);
        }

        /// <summary>
        /// Takes a raw name, not a key object, so it also works for names not declared here. HasKey
        /// is checked first so that an absent key gives false. Any nonzero value, negative
        /// included, counts as on.
        /// </summary>
        public static bool IsSetAndActive(string key)
        {
            return PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) != 0;
        }
    }
}
