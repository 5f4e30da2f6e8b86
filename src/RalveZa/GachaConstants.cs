/*
 * Tints a widget by its id: ids containing "premium", in any letter case, get the fixed premium
 * colour, built from 0–255 channel values divided by 255; all others are set to white.
 */
namespace RalveZa {
    using UnityEngine;
    public class GachaConstants {
        public static string GACHA_ICON_NAME = "gacha_reward_icon";
        public static Color GACHA_PREMIUM_COLOR = new Color(201.0f/255.0f, 170.0f/255.0f, 208.0f/255.0f);

        public static void ColorIconById(string id, UIWidget widget) {
            if(id.ToLower().Contains("premium")) {
                widget.color = GACHA_PREMIUM_COLOR;
            } else {
                widget.color = Color.white;
            }
        }
    }
}
