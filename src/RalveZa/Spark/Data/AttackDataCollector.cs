/*
 * Adds the summed damage of each player unit's attack components to every tile that unit can
 * attack.
 */
namespace RalveZa.Spark.Data
{
	/// <summary>
	/// Scores tiles that each unit can currently attack.
	/// </summary>
	[ScoredMapDataCollector("Attack")]
	public class AttackDataCollector : ScoredMapDataCollector
	{
		protected override void ScoreMapInternal(ScoredMap scoredMap, MapModel map, PlayerStateModel player)
		{
			foreach(var unit in player.units)
			{
				foreach(var atkTile in unit.activeRange.attackableTiles)
				{
					int totalDmg = 0;

					foreach (var attack in unit.GetAttackComponents())
					{
						totalDmg += attack.damage;
					}
					// A tile in range of several units sums their totals, so units dealing 3 and 4
					// leave 7 on a shared tile.
					scoredMap[atkTile] += totalDmg;
				}
			}
		}
	}
}
