/*
 * Per-player match choices: unit data overrides, deck and two colors.
 */
#region

using System.Collections.Generic;

#endregion

namespace RalveZa
{
    public class PlayerMatchSettingsVO
    {
        public Dictionary<string, string> unitClassIdToUnitDataRefs;
        public UnitDeckVO deck;
        public long primaryColor;
        public long secondaryColor;

        public override string ToString()
        {
            return "[PlayerMatchSettingsVO] : ";
        }
        
        /// <summary>
        /// Returns the primary color unless it equals selectedColor; with primary 5 and secondary
        /// 9, an argument of 5 gives 9 and 7 gives 5.
        /// </summary>
        public long GetColor(long selectedColor)
        {
            return selectedColor != primaryColor ? primaryColor : secondaryColor;
        }
    }
}
