/*
 * Adds 1 to the score of every tile holding loot and leaves all other tiles untouched.
 */
namespace RalveZa.Spark.Data
{
	[ScoredMapDataCollector("Loot")]
	public class LootDataCollector : ScoredMapDataCollector
	{
		protected override void ScoreMapInternal(ScoredMap scoredMap, MapModel map, PlayerStateModel player)
		{
			TileModelCollection allTiles = map.grid.GetAllTiles();

			foreach (TileModel tile in allTiles)
			{
				if (tile.loot != null)
				{
					scoredMap[tile] += 1;
				}
			}
		}
	}
}
