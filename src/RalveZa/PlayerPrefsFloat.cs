/*
 * Holds the single float-valued PlayerPrefs key, registered in the float key set when the class is
 * initialized.
 */
namespace RalveZa
{
    /// <summary>
    /// The float PlayerPrefs keys.
    /// </summary>
    public class PlayerPrefsFloat : PlayerPrefsKey<float>
    {
        public static readonly PlayerPrefsFloat MATCH_CAMERA_TILT = new PlayerPrefsFloat("MATCH_CAMERA_TILT");

        PlayerPrefsFloat(string key) : base(key)
        {
        }
    }
}
