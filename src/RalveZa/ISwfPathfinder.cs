/*
 * Pathfinder set up with two MoveCostStorage sets and a grid, returning an SwfPath between tiles
 * for a unit; all but GetPathWithoutCostCheck take a keyHash defaulting to -1.
 */
namespace RalveZa
{
	public interface ISwfPathfinder
	{
		void Init(MoveCostStorage moveCostStorage, MoveCostStorage moveCostStorage2, GridModel grid);

		SwfPath FindValidPath(TileModel start, TileModel goal, UnitModel unit, int keyHash = -1);

		SwfPath FindSmartPath(TileModel start, TileModel goal, UnitModel unit, int keyHash = -1);

		SwfPath RawPath(TileModel start, TileModel goal, UnitModel unit, int keyHash = -1);

		SwfPath GetPathWithoutCostCheck(TileModel start, TileModel goal, UnitModel unit);
	}
}
