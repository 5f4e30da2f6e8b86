using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Keeps the player's army line (the skin chosen for each unit class) in the player prefs.
    /// </summary>
    public class ArmyLineSaveManager : IArmyLineSaveManager
    {
        [Inject]
        public IUnitDataProvider unitData { get; set; }

        /// <summary>
        /// An army line finds the class of a skin through the unit data.
        /// </summary>
        public void Init()
        {
            ArmyLine.unitData = unitData;
        }

        public ArmyLine LoadArmyLine()
        {
            return ArmyLine.StringToArmyLine(PlayerPrefsString.GetValueSafe(PlayerPrefsString.ARMY_LINE.key));
        }

        public void SaveArmyLine(ArmyLine config)
        {
            PlayerPrefs.SetString(PlayerPrefsString.ARMY_LINE.key, config.GenerateSerializedArmyLineString());
            PlayerPrefs.Save();
        }
    }
}
