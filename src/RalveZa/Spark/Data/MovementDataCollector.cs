/*
 * Adds 1 to a tile for each of the player's units whose active range lists it as walkable.
 */
namespace RalveZa.Spark.Data
{
	[ScoredMapDataCollector("Move")]
	public class MovementDataCollector : ScoredMapDataCollector
	{
		protected override void ScoreMapInternal(ScoredMap scoredMap, MapModel map, PlayerStateModel player)
		{
			foreach(UnitModel unit in player.units)
			{
				foreach(TileModel tile in unit.activeRange.walkableTiles)
				{
					scoredMap[tile] += 1;
				}
			}
		}
	}
}
