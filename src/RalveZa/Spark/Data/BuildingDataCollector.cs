/*
 * Scores each tile for one player by the building on it. The player's own buildings add 25,
 * unowned ones add 30 and those of any other owner add 80, so other players' buildings stand out
 * most.
 */
namespace RalveZa.Spark.Data
{
	[ScoredMapDataCollector("Building")]
	public class BuildingDataCollector : ScoredMapDataCollector
	{
		private const int PLAYER_BUILDING_SCORE = 25;
		private const int NEUTRAL_BUILDING_SCORE = 30;
		private const int ENEMY_BUILDING_SCORE = 80;

		protected override void ScoreMapInternal(ScoredMap scoredMap, MapModel map, PlayerStateModel player)
		{
			for(int ix = 0; ix < map.width; ix++)
			{
				for(int iy = 0; iy < map.height; iy++)
				{
					var tile = map.grid.GetTileAt(ix, iy);
					// Adds to the tile's existing value rather than overwriting it.
					scoredMap[tile] += GetTileInterestScore(tile, player);
				}
			}
		}

		private float GetTileInterestScore(TileModel tile, PlayerStateModel player)
		{
			float nScore = 0;

			// Tiles whose terrain is not a BuildingModel add nothing.
			BuildingModel building = tile.terrain as BuildingModel;
			if (building != null)
			{
				if (building.owner == player)
				{
					nScore += PLAYER_BUILDING_SCORE;
				}
				else if (building.owner == null)
				{
					nScore += NEUTRAL_BUILDING_SCORE;
				}
				else if (building.owner != player)
				{
					nScore += ENEMY_BUILDING_SCORE;
				}
			}
			return nScore;
		}
	}
}
