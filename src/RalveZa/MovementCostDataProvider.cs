/*
 * Holds per-terrain movement-cost tables, plus one grid of costs across the map for each movement
 * type. OnDataLoaded parses the table itself, mapping terrain ids to maps from movement type to
 * cost, and records the movement types found in the first row. SetupMoveCostGrids then builds one
 * width-by-height grid per movement type from each tile's lookup, and UpdateFastLookUpForTile
 * refreshes single cells afterwards. Grids and tile lookups are keyed by string hash codes
 * computed in this process.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace RalveZa
{
	public class MovementCostDataProvider : MatchDataProvider<Dictionary<string, UnitGroupMovementCostVO>>, IMovementCostDataProvider
	{
		/// <summary>
		/// Keyed by movement type hash; each grid is indexed [x, y].
		/// </summary>
		Dictionary<int, UnitGroupMovementCostVO[,]> fastLookUpMoveCostGrids = new Dictionary<int, UnitGroupMovementCostVO[,]>();

		string[] movementTypes;
		int[] movementTypeHashs;

		/// <summary>
		/// Replaces the base parsing and builds keyedData here; SingleManifest data is not re-keyed
		/// in OnAllDataDownloaded, so this table stays as built.
		/// </summary>
		protected override void OnDataLoaded(string data)
		{
			bool firstTime = true;
			parsedData = new List<Dictionary<string, UnitGroupMovementCostVO>>();
			keyedData = new Dictionary<string, Dictionary<string, UnitGroupMovementCostVO>>();

			JArray jsonTable = JArray.Parse(data);
			foreach (JObject child in jsonTable)
			{
				Dictionary<string, UnitGroupMovementCostVO> terrainMap = new Dictionary<string, UnitGroupMovementCostVO>();
				// Example row {"id": "grass", "foot": 1} becomes keyedData["grass"] = { foot: cost
				// 1 }; the id field itself is not a movement type.
				foreach (KeyValuePair<string, JToken> pair in child)
				{
					if (pair.Key == "id")
					{
						continue;
					}
					terrainMap.Add(pair.Key, new UnitGroupMovementCostVO(pair.Key, (int)pair.Value));
				}
				parsedData.Add(terrainMap);
				keyedData[(string)child["id"]] = terrainMap;

				if (firstTime)
				{
					// Movement types come from the first row only, so every row is expected to
					// carry the same type keys.
					movementTypes = terrainMap.Keys.ToArray();
					movementTypeHashs = new int[movementTypes.Length];
					for (int i = 0; i < movementTypes.Length; i++)
					{
						movementTypeHashs[i] = movementTypes[i].GetHashCode();
					}
					firstTime = false;
				}
			}
		}

		protected override string GetDataId()
		{
			return "relationship-movement-cost";
		}

		protected override DataLoadMethod GetDataLoadMethod()
		{
			return DataLoadMethod.SingleManifest;
		}

		/// <summary>
		/// Logs and returns null for a null argument, or for a terrain or movement type missing
		/// from the table.
		/// </summary>
		public UnitGroupMovementCostVO GetCost(string terrain, string movementType)
		{
			if (terrain == null)
			{
				BattleCoreLogger.Error("terrain is NULL!");
				return null;
			}
			if (movementType == null)
			{
				BattleCoreLogger.Error("movementType is NULL!");
				return null;
			}

			Dictionary<string, UnitGroupMovementCostVO> typeMovementCostMap;
			if (!keyedData.TryGetValue(terrain, out typeMovementCostMap))
			{
				BattleCoreLogger.Error("Could not find movement cost table for terrain '" + terrain + "'");
				return null;
			}

			UnitGroupMovementCostVO unitGroupMovementCost;
			if (!typeMovementCostMap.TryGetValue(movementType, out unitGroupMovementCost))
			{
				BattleCoreLogger.Error("Could not find movement type '" + movementType + "' in terrain table '" + terrain + "'");
				return null;
			}

			return unitGroupMovementCost;
		}

		/// <summary>
		/// Builds a new hash-keyed copy on each call; returns null if the terrain id is unknown.
		/// </summary>
		public Dictionary<int, UnitGroupMovementCostVO> GetFastLookUp(string id)
		{
			Dictionary<string, UnitGroupMovementCostVO> parsedMovementCosts;
			if (TryGetValue(id, out parsedMovementCosts))
			{
				Dictionary<int, UnitGroupMovementCostVO> lookup = new Dictionary<int, UnitGroupMovementCostVO>();
				foreach (KeyValuePair<string, UnitGroupMovementCostVO> idWithCost in parsedMovementCosts)
				{
					lookup.Add(idWithCost.Key.GetHashCode(), idWithCost.Value);
				}
				return lookup;
			}
			return null;
		}

		/// <summary>
		/// Requires SetupMoveCostGrids to have run first, since missing grids come back null. The
		/// tile's terrain row must also contain every movement type, or the lookup indexer throws.
		/// </summary>
		public void UpdateFastLookUpForTile(TileModel tile)
		{
			tile.fastMoveCostLookup = GetFastLookUp(tile.terrain.id);
			for (int i = 0; i < movementTypeHashs.Length; i++)
			{
				int movementType = movementTypeHashs[i];
				UnitGroupMovementCostVO[,] grid = GetFastLookUpGrid(movementType);
				var pos = tile.position;
				grid[pos.x, pos.y] = tile.fastMoveCostLookup[movementType];
			}
		}

		public void SetupMoveCostGrids(GridModel grid)
		{
			ClearMoveCostGrids();
			// movementTypes is set only by OnDataLoaded, so data must be loaded before grids are
			// built.
			for (int i = 0; i < movementTypes.Length; i++)
			{
				UnitGroupMovementCostVO[,] newMoveCostGrid = new UnitGroupMovementCostVO[grid.gridWidth, grid.gridHeight];
				var movementType = movementTypes[i];
				int movementTypeHash = movementType.GetHashCode();
				for (int x = 0; x < grid.gridWidth; x++)
				{
					for (int y = 0; y < grid.gridHeight; y++)
					{
						TileModel tile = grid.GetTileAt(x, y);
						// Building tiles get no terrain until their building is made, which then
						// fills its cell through UpdateFastLookUpForTile.
						newMoveCostGrid[x, y] = tile.fastMoveCostLookup != null ? tile.fastMoveCostLookup[movementTypeHash] : null;
					}
				}
				fastLookUpMoveCostGrids.Add(movementTypeHash, newMoveCostGrid);
			}
		}

		public void ClearMoveCostGrids()
		{
			fastLookUpMoveCostGrids = new Dictionary<int, UnitGroupMovementCostVO[,]>();
		}

		public UnitGroupMovementCostVO[,] GetFastLookUpGrid(int movementTypeHash)
		{
			UnitGroupMovementCostVO[,] moveCostGrid;
			if (fastLookUpMoveCostGrids.TryGetValue(movementTypeHash, out moveCostGrid))
			{
				return moveCostGrid;
			}
			return null;
		}
	}
}
