/*
 * Upgrade contract for entities as EntityUpgrade. It gives the current level per class and the
 * next upgrade. It reports availability and the level, skin, XP and cost each upgrade needs. It
 * sends the upgrade request and counts new and upgradable deck cards.
 */
using System.Collections.Generic;

namespace RalveZa
{
		public interface IEntityUpgradeService
		{
				void Init();

				void RefreshToLatestUpgrades();
				
				EntityUpgrade GetCurrentUpgradeLevelForClass(string unitClass);
				
				UnitVO GetCurrentUpgradeLevelUnitVOForClass(string unitClass);
				
				/// <summary>
				/// Two overloads step to the next upgrade: one takes an EntityUpgrade, the other a
				/// UnitModel.
				/// </summary>
				EntityUpgrade GetNextUpgrade(EntityUpgrade upgrade);
				
				UnitModel GetNextUpgrade(UnitModel unit);
				
				UpgradeAvailabityStatus GetUpgradeAvailabityStatus(EntityUpgrade unit);

				List<string> GetAllCurrentUpgradeLevelUnitData();
				
				List<string> GetAllCurrentUpgradeLevelSuperPowerData();
				
				int GetCorpLevelRequired(EntityUpgrade unit);

				void RequestUpgrade(UpgradeEntryData upgradeEntryData, UpgradeResponseHandler onUpgradeResponseHandler);
				
				int GetNumberOfSkinsRequiredForNextUpgrade(string classId);
				
				/// <summary>
				/// The cost comes back as a map from string to int.
				/// </summary>
				Dictionary<string, int> GetUpgradeCost(EntityUpgrade unit);
				
				bool CanEntityUpgrade(EntityUpgrade unit);
				
				int GetUpgradeXP(EntityUpgrade unit);

				int NumNewDeckCards();
				
				int NumUpgradableDeckCards();
				
				EntityUpgrade CreateUnitUpgrade(string unitId);
				
				EntityUpgrade CreateSuperPowerUpgrade(string superPowerId);
				
				EntityUpgrade GetUpgradeForSkinId(string skinId);
		}
}
