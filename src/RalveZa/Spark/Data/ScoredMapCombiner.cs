/*
 * Builds one normalized scored map over every tile of the map. It either merges a player map and
 * an opponent map through an algorithm, or sums several maps multiplied by their weights.
 */
using System.Collections.Generic;

namespace RalveZa.Spark.Data
{
	public class ScoredMapCombiner
	{
		private MapModel map;

		public ScoredMapCombiner(MapModel map)
		{
			this.map = map;
		}

		public ScoredMap CreateCombinedMap (ScoredMap player, ScoredMap opponent, ScoredMapAlgorithm algorithm)
		{
			ScoredMap curMap = new ScoredMap();

			for (int x = 0; x < map.width; x++)
			{
				for (int y = 0; y < map.height; y++)
				{
					TileModel tile = map.grid.GetTileAt(x, y);
					curMap[tile] = algorithm.GetScore(player[tile], opponent[tile]);
				}
			}

			return curMap.Normalize();
		}

		public ScoredMap CreateCombinedMap (List<ScoredMap> scoredMaps, List<float> weights)
		{
			ScoredMap curMap = new ScoredMap();

			for (int i = 0; i < scoredMaps.Count; i++)
			{
				ScoredMap iMap = scoredMaps[i];
				// weights is matched to scoredMaps by index and needs at least as many entries;
				// for example, tile scores 2 and 4 with weights 0.5 and 1 sum to 5 before
				// normalizing.
				float iWeight = weights[i];

				for (int x = 0; x < map.width; x++)
				{
					for (int y = 0; y < map.height; y++)
					{
						TileModel tile = map.grid.GetTileAt(x, y);
						curMap[tile] = curMap[tile] + iMap[tile] * iWeight;
					}
				}
			}

			return curMap.Normalize();
		}
	}
}
