/*
 * Base for collectors that score tiles for one player and then blur the scores across the grid.
 * ScoreMap starts an empty map, lets the subclass fill it, then runs PropagateScore. Each of the
 * iterations passes replaces every tile's score with a distance-weighted average of its up to
 * eight neighbours, taken from the previous pass. The weight field is read by the scored map
 * generator when collectors are combined.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa.Spark.Data
{
	public abstract class ScoredMapDataCollector : ScriptableObject
	{
		/// <summary>
		/// Zero or less skips the blur and leaves the raw scores.
		/// </summary>
		public int iterations;
		public float weight;

		protected abstract void ScoreMapInternal(ScoredMap scoredMap, MapModel map, PlayerStateModel player);

		public void Init(string collectorName)
		{
			this.name = collectorName;
			hideFlags = HideFlags.HideInHierarchy;
		}

		public ScoredMap ScoreMap(MapModel map, PlayerStateModel player)
		{
			ScoredMap scoredMap = new ScoredMap();

			ScoreMapInternal(scoredMap, map, player);

			PropagateScore(scoredMap, map);

			return scoredMap;
		}

		protected void PropagateScore(ScoredMap scoredMap, MapModel map)
		{
			ScoredMap buffer = new ScoredMap();

			for (int iCurrentIter = 0; iCurrentIter < iterations; ++iCurrentIter)
			{
				// Reads come from scoredMap and writes go to buffer, so every tile in a pass sees
				// only the previous pass's values.
				buffer.CopyFrom(scoredMap);

				for (int x = 0; x < map.width; x++)
				{
					for (int y = 0; y < map.height; y++)
					{
						TileModel curTile = map.grid.GetTileAt(x, y);
						TileNeighbor[] curNeighbors = GetNeighbors(map.grid, x, y);
						float blur = 0;

						foreach (TileNeighbor neighbor in curNeighbors)
						{
							blur += scoredMap[neighbor.tile] * neighbor.distance;
						}

						// Divides by the neighbour count, not the sum of weights, and leaves out
						// the tile's own score; eight neighbours all at 1 give (4 + 4 × 1.4142) /
						// 8 ≈ 1.21.
						buffer[curTile] = blur / curNeighbors.Count();
					}
				}
				scoredMap.CopyFrom(buffer);
			}
		}

		TileNeighbor[] GetNeighbors(GridModel grid, int x, int y)
		{
			List<TileNeighbor> neighbors = new List<TileNeighbor>();

			if (x > 0)
			{
				neighbors.Add(new TileNeighbor(grid.GetTileAt(x-1, y), 1));
			}

			if (x < grid.gridWidth - 1)
			{
				neighbors.Add(new TileNeighbor(grid.GetTileAt(x+1, y), 1));
			}

			if (y > 0)
			{
				neighbors.Add(new TileNeighbor(grid.GetTileAt(x, y-1), 1));
			}

			if (y < grid.gridHeight - 1)
			{
				neighbors.Add(new TileNeighbor(grid.GetTileAt(x, y+1), 1));
			}

			if (x > 0 && y > 0)
			{
				//diags
				neighbors.Add(new TileNeighbor(grid.GetTileAt(x-1, y-1), 1.4142f));
			}

			if (x < grid.gridWidth - 1 && y < grid.gridHeight - 1)
			{
				//diags
				neighbors.Add(new TileNeighbor(grid.GetTileAt(x+1, y+1), 1.4142f));
			}

			if (x > 0 && y < grid.gridHeight - 1)
			{
				//diags
				neighbors.Add(new TileNeighbor(grid.GetTileAt(x-1, y+1), 1.4142f));
			}

			if (x < grid.gridWidth - 1 && y > 0)
			{
				//diags
				neighbors.Add(new TileNeighbor(grid.GetTileAt(x+1, y-1), 1.4142f));
			}

			return neighbors.ToArray();
		}
	}

	class TileNeighbor
	{
		public TileModel tile { get; private set; }
		public float distance { get; private set; }

		public TileNeighbor(TileModel tile, float dist)
		{
			this.tile = tile;
			this.distance = dist;
		}
	}
}
