/*
 * Defines the unit customization scene. It shows or hides the scene, sets a unit with its skins,
 * selects skins and toggles zoom. It also marks upgrade progress and reacts to upgrade, equip and
 * purchase events.
 */
namespace RalveZa
{
    public interface IUnitCustomizationScene
    {
		UnitTurntable activeTurntable { get; }
		void SetVisibility( bool visibility ); //fade the menu in and out
		bool isVisible { get; }

        /// <summary>
        /// Receives the unit, its active skin, all skin ids, per-skin item data and the prefab
        /// service used to build the visuals.
        /// </summary>
        void SetUnit( UnitModel unit, string activeSkin, string[] skinIds, System.Collections.Generic.Dictionary<string, UnitInventoryItemData> skinItemData, IUnitPrefabService unitPrefabService );

		void SelectSkin( string skinID, bool animated = true );
        void SetZoomedModeActive( bool active, bool animate = true );
		void SetUpgradeProgressState( bool upgradeInProgress );

        void OnUnitUpgraded();
        void OnUnitEquipped();
        void OnUnitPurchased();
    }
}
