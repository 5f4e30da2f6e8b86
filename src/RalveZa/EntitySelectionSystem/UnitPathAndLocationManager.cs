/*
 * Snapshots the current unit's tile once, then lets callers move a preview tile away from it and
 * back. StoreUnitLocation must run before the other calls, and CleanUp clears both tiles.
 */
namespace RalveZa.EntitySelectionSystem
{
    /// <summary>
    /// Where the current unit stands (originalUnitLocationTile) and where its previewed move ends
    /// (currentLocation).
    /// </summary>
    public class UnitPathAndLocationManager : MoveOrActionManager
    {
        public TileModel originalUnitLocationTile { get; private set; }

        public TileModel currentLocation { get; set; }

        public void StoreUnitLocation()
        {
            UnitModel unit = blackboard.unitManager.currentUnit;
            // With no current unit, both tiles become null, so HasUnitMoved then reports false.
            originalUnitLocationTile = unit != null ? unit.currentTile : null;
            currentLocation = originalUnitLocationTile;
        }

        public bool HasUnitMoved()
        {
            return currentLocation != originalUnitLocationTile;
        }

        public void RevertUnitLocation()
        {
            currentLocation = originalUnitLocationTile;
        }

        public override void CleanUp()
        {
            base.CleanUp();
            originalUnitLocationTile = null;
            currentLocation = null;
        }
    }
}
