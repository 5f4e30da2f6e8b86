/*
 * Base for action nodes that create units. It works out where a new unit may be placed around a
 * building: GetDeployableTiles takes the tiles within deployRange of the building's tile and
 * removes any tile that is occupied, any tile the unit cannot end its move on, and any tile that
 * has no usable movement cost for the unit's movement type.
 */
using RalveZa.Spark.Impl;

namespace RalveZa.Spark.Data {

    public abstract class BaseCreateSparkActionNode : SparkActionNode {

        [Inject]
        public IMovementCostDataProvider movementCostData { get; set; }

        protected BaseCreateSparkActionNode() {
        }

        protected TileModelCollection GetDeployableTiles( BuildingModel building, GridModel grid, UnitModel unitVo, int deployRange ) {
            var tilesInRange = grid.GetTilesInRadius( building.currentTile.position, deployRange );
            // The tiles are removed from the list returned by GetTilesInRadius itself, and that
            // same list is returned.
            tilesInRange.RemoveAll( t => !CanDeployToTile( building, t, unitVo ) );
            return tilesInRange;
        }

        bool CanDeployToTile( BuildingModel building, TileModel selectedTile, UnitModel unitVo ) {
            var validDeployTile = true;
            validDeployTile &= selectedTile.unit == null;
            validDeployTile &= CanCreatedUnitDeployOntoTile( selectedTile, unitVo );

            return validDeployTile;
        }

        bool CanCreatedUnitDeployOntoTile( TileModel tile, UnitModel createdUnitModel ) {
            if ( !createdUnitModel.CanEndMovementOnTile( tile ) ) {
                return false;
            }

            // can this unit reach the tile we're trying to deploy them to?
            UnitGroupMovementCostVO movementCostForTile;
            // A tile with no cost entry for this movement type, or with a negative cost, cannot be
            // deployed to. A cost of 0 is still allowed.
            if ( tile.fastMoveCostLookup.TryGetValue( createdUnitModel.movementTypeHash, out movementCostForTile ) && movementCostForTile.movementCost >= 0 )
            {
                return true;
            }

            return false;
        }
    }
}
