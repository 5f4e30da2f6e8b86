/*
 * Builds a unit's UnitRange from a starting tile, with optional deploy component, movement-point
 * penalty, excluded tiles and keyHash.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public interface ISwfUnitRangeGenerator
	{
		void Init(MoveCostStorage moveCostStorage, MoveCostStorage moveCostStorage2, GridModel grid);

		UnitRange GetRangePaths(UnitModel unit, TileModel startingTile, UnitDeployComponentModel deployComponent = null, int movementPointPenalty = 0, List<TileModel> excludeTiles = null, int keyHash = -1);
	}
}
