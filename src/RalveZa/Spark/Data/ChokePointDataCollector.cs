/*
 * Marks tiles that border a narrow passage for ground infantry. A tile gains 1 when any tile the
 * grid lists as adjacent is narrow; the tile's own passability is not checked. A tile is narrow
 * when exactly one of its two axes, west–east or north–south, has both opposite neighbours
 * passable. A null tile, or a zero movement cost from the injected provider, counts as blocked.
 */
using UnityEngine;

namespace RalveZa.Spark.Data
{
	[ScoredMapDataCollector("Choke Points (Infantry)")]
	public class ChokePointDataCollector : ScoredMapDataCollector
	{
		[Inject]
		public IMovementCostDataProvider movementCostRelationships { get; set;}

		protected override void ScoreMapInternal(ScoredMap scoredMap, MapModel map, PlayerStateModel player)
		{
			for(int ix = 0; ix < map.width; ix++)
			{
				for(int iy = 0; iy < map.height; iy++)
				{
					var tile = map.grid.GetTileAt(ix, iy);
					scoredMap[tile] += (IsChokePoint(tile, map.grid)) ? 1 : 0;
				}
			}
		}

		private bool IsChokePoint(TileModel tile, GridModel grid)
		{
			foreach (TileModel neighbor in grid.GetAdjacentTiles(tile.position))
			{
				if (IsNarrow(neighbor, grid))
				{
					return true;
				}
			}
			return false;
		}

		private bool IsNarrow(TileModel tile, GridModel grid)
		{
			TileModel westTile = grid.GetTileAt(tile.position + Point2.west);
			TileModel eastTile = grid.GetTileAt(tile.position + Point2.east);
			TileModel northTile = grid.GetTileAt(tile.position + Point2.north);
			TileModel southTile = grid.GetTileAt(tile.position + Point2.south);

			bool isEastWestOpen = CanMoveToTile(westTile, "ground_infantry") && CanMoveToTile(eastTile, "ground_infantry");
			bool isNorthSouthOpen = CanMoveToTile(northTile, "ground_infantry") && CanMoveToTile(southTile, "ground_infantry");

			// For example, open west and east with a wall to the north gives true != false, so the
			// tile is narrow; fully open or fully walled tiles are not.
			return isEastWestOpen != isNorthSouthOpen;
		}

		private bool CanMoveToTile(TileModel tile, string movementType)
		{
			if (tile == null) { return false; }

			var cost = movementCostRelationships.GetCost(tile.terrain.id, movementType);
			if (cost.movementCost == 0)
			{
				return false;
			}
			return true;
		}
	}
}
