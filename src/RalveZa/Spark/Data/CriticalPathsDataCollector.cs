/*
 * Scores tiles that lie on routes from the player's units toward the enemy. Units found on the map
 * are split into enemy and player lists, and each side's point values are summed. The enemy's
 * point-weighted center is computed first. Then each player unit with a movement type is pathed to
 * the tile at that center, and every tile on the path gains 1, so tiles shared by several routes
 * score higher.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa.Spark.Data
{
	[ScoredMapDataCollector("CriticalPaths")]
	public class CriticalPathsDataCollector : ScoredMapDataCollector
	{
		[Inject]
		public ISwfPathfinder pathFinder {get;set;}

		protected override void ScoreMapInternal(ScoredMap scoredMap, MapModel map, PlayerStateModel player)
		{
			TileModelCollection allTiles = map.grid.GetAllTiles();
			List<UnitModel> enemyUnits = new List<UnitModel>();
			List<UnitModel> playerUnits = new List<UnitModel>();

			float totalEnemyPoints = 0;
			float totalPlayerPoints = 0;

			foreach (TileModel tile in allTiles)
			{
				if (tile.unit != null)
				{
					if (tile.unit.IsEnemy(player))
					{
						enemyUnits.Push(tile.unit);
						totalEnemyPoints += tile.unit.pointValue;
}
					else
					{
						playerUnits.Push(tile.unit);
						totalPlayerPoints += tile.unit.pointValue;
					}
				}
			}

			Point2 enemyCenter = new Point2();
			Point2 playerCenter = new Point2();

			if (enemyUnits.Count > 0)
			{
				foreach (UnitModel unit in enemyUnits)
				{
					enemyCenter.x += (unit.currentTile.position.x * unit.pointValue);
					enemyCenter.y += (unit.currentTile.position.y * unit.pointValue);
				}

				// Weighted mean of positions: enemies worth 2 at x=3 and 1 at x=6 give (6 + 6) / 3
				// = 4.
				enemyCenter.x = (int) Mathf.Round(enemyCenter.x / totalEnemyPoints);
				enemyCenter.y = (int) Mathf.Round(enemyCenter.y / totalEnemyPoints);
			}

			if (playerUnits.Count > 0)
			{
				foreach (UnitModel unit in playerUnits)
				{
					playerCenter.x += (unit.currentTile.position.x * unit.pointValue);
					playerCenter.y += (unit.currentTile.position.y * unit.pointValue);

					// ignore flying units since they don't need to pathfind
					if(unit.movementType != null)
					{
						// Relies on enemyCenter already being final, so the enemy loop must run
						// before this one.
						SwfPath path = pathFinder.RawPath(unit.currentTile, map.grid.GetTileAt(enemyCenter), unit);

						foreach (TileModel tile in path.pathTiles)
						{
							scoredMap[tile] += 1;
						}
					}
				}

				playerCenter.x = (int) Mathf.Round(playerCenter.x / totalPlayerPoints);
				playerCenter.y = (int) Mathf.Round(playerCenter.y / totalPlayerPoints);
			}
		}

	}
}
