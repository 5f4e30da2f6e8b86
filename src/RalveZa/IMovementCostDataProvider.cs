/*
 * Movement-cost data keyed by terrain and movement type, with fast lookups by id, per-tile
 * updates, and whole-grid arrays built from a GridModel and indexed by movement-type hash.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public interface IMovementCostDataProvider : IMatchDataProvider<Dictionary<string, UnitGroupMovementCostVO>>
    {
        UnitGroupMovementCostVO GetCost(string terrain, string movementType);
        Dictionary<int, UnitGroupMovementCostVO> GetFastLookUp(string id);
        void UpdateFastLookUpForTile(TileModel tile);

        void SetupMoveCostGrids(GridModel grid);
        void ClearMoveCostGrids();

        UnitGroupMovementCostVO[,] GetFastLookUpGrid(int movementTypeHash);
    }
}
