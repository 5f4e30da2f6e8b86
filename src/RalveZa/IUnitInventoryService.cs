using System.Collections.Generic;


namespace RalveZa
{
	/// <summary>
	/// Owned units, buildings and skins. Call Init first.
	/// </summary>
	public interface IUnitInventoryService
	{
		void Init();

		/// <summary>
		/// The three owned dictionaries are keyed by string.
		/// </summary>
		Dictionary<string, UnitModel> ownedBuildings { get; }
		Dictionary<string, UnitModel> ownedSensos { get; }
		Dictionary<string, UnitModel> ownedUnits { get; }
		/// <summary>
		/// Per-unit data and per-skin data are kept in separate lookups.
		/// </summary>
		Dictionary<string, UnitInventoryUnitItemData> unitDataLookup { get; }
		Dictionary<string, UnitInventoryItemData> skinDataLookup { get; }

		/// <summary>
		/// A ready-sorted list of owned units.
		/// </summary>
		List<UnitModel> sortedUnits { get; }

		List<string> sortedSkinIds { get; }

		bool OwnsAnySkins(UnitVO unitVO);

		bool IsSkinOwned(string skinId);

        bool IsShopSkin(string skinId);

		UnitMaxStatsGlobal unitMaxStatsGlobal { get; }

		/// <summary>
		/// Turns a visual data string into a unit. GetUnitDataVisualStringFromUnit turns a unit
		/// back into that string.
		/// </summary>
		UnitModel GetUnitFromUnitDataVisualString( string data );

        string GetUnitDataVisualStringFromUnit(UnitModel unit);

        string GetCurrentOwnedSkinId(UnitVO unitVo);

        /// <summary>
        /// Returns the given units as a sorted array.
        /// </summary>
        UnitModel[] GetLatestSortedUnits(List<UnitModel> units);

        /// <summary>
        /// Ids of units that are locked behind features.
        /// </summary>
        List<string> featureLockedUnits { get; }

        /// <summary>
        /// Counts the skins owned for the given id.
        /// </summary>
        int NumberOfUnitSkinsOwned(string id);

        /// <summary>
        /// Owned units are checked by class id.
        /// </summary>
        bool IsUnitOwned(string classId);

        /// <summary>
        /// Return true if the player have never seen the unit, that has been recently unlocked
        /// </summary>
        /// <param name="classId"></param>
        /// <returns></returns>
		bool IsUnitUndiscovered( string classId );

		/// <summary>
		/// Return true if the player was seen the unit recently and never used it
		/// </summary>
		/// <param name="classId"></param>
		/// <returns></returns>
		bool IsUnitNewlyDiscovered( string classId );

		/// <summary>
		/// Unit cannot be obtained via regular methods
		/// </summary>
		/// <param name="classId"></param>
		/// <returns></returns>
		bool IsUnitUnobtainable( string classId );
	}
}
