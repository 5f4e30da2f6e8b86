/*
 * Computes what a unit can reach this turn: tiles it can move to, tiles it can attack, and
 * area-of-effect tiles beyond those. GetRangePaths fills the shared MoveCostStorage, plus a second
 * storage with one move fewer for a charger outside deployment, then CreateUnitRange reads the
 * storages into a UnitRange. Chargers also get straight charge lanes with enemies at their ends.
 * Init must be called first; the unit field is set per GetRangePaths call and read by every
 * helper, so calling CreateUnitRange on its own reuses the last unit and storage contents.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
	public class SwfUnitRangeGenerator : ISwfUnitRangeGenerator
	{
		private GridModel grid;
		private UnitModel unit;
		private MoveCostStorage sharedMoveCostStorage;
		/// <summary>
		/// Filled only for chargers outside deployment; its tiles seed the charge lanes.
		/// </summary>
		private MoveCostStorage chargeMoveCostStorage;

		public SwfUnitRangeGenerator()
		{
		}

		public void Init(MoveCostStorage moveCostStorage, MoveCostStorage moveCostStorageTemp, GridModel grid)
		{
			this.grid = grid;
			sharedMoveCostStorage = moveCostStorage;
			chargeMoveCostStorage = moveCostStorageTemp;
		}

		public UnitRange GetRangePaths(UnitModel unit, TileModel startingTile, UnitDeployComponentModel deployComponent = null, int movementPointPenalty = 0, List<TileModel> excludeTiles = null, int keyHash = -1)
		{
			this.unit = unit;

			if (startingTile == null)
			{
				BattleCoreLogger.Error($"Attempt to get range paths for {unit} in a null starting tile.");
				return null;
			}

			// A deployment allowed onto enemies uses deployRange instead of movesLeft; the penalty
			// is then subtracted, e.g. movesLeft 4 with penalty 1 gives 3.
			int movementPoints = deployComponent == null || !deployComponent.deployOnEnemy ? unit.movesLeft : deployComponent.deployRange;
			movementPoints -= movementPointPenalty;

			if (unit.charger && deployComponent == null)
			{
				// Uses movesLeft minus one and ignores movementPointPenalty, e.g. movesLeft 4 with
				// penalty 1 still gives 3 here.
				chargeMoveCostStorage.GenerateMoveCostGrid(startingTile, unit, keyHash, unit.movesLeft - 1);
			}

			sharedMoveCostStorage.GenerateMoveCostGrid(startingTile, unit, keyHash, movementPoints);

			// Charge tiles are added only for a charger with no deployComponent, matching the
			// condition that filled the charge storage.
			return CreateUnitRange(excludeTiles, unit.charger && deployComponent == null);
		}

		public UnitRange CreateUnitRange(List<TileModel> excludeLocations = null, bool charger = false)
		{
			if (charger)
			{
				// Walkable and attackable tiles come from the full-range storage; charge-lane
				// tiles and enemies at lane ends are then merged in without duplicates, while the
				// aoe set gets nothing from charges.
				TileModelCollection walkableChargerTiles = GetWalkableTiles(chargeMoveCostStorage, excludeLocations);

				TileModelCollection walkableTiles = GetWalkableTiles(sharedMoveCostStorage, excludeLocations);
				TileModelCollection[] attackableTiles = GetAttackableTiles(walkableTiles, excludeLocations);

				TileModelCollection[] chargerTiles = GetChargerTiles(walkableChargerTiles, excludeLocations);
				walkableTiles.AddRangeUnique(chargerTiles[0]);
				attackableTiles[0].AddRangeUnique(chargerTiles[1]);

				return new UnitRange(walkableTiles, attackableTiles[0], attackableTiles[1]);
			}

			else
			{
				TileModelCollection walkableTiles = GetWalkableTiles(sharedMoveCostStorage, excludeLocations);
				TileModelCollection[] attackableTiles = GetAttackableTiles(walkableTiles, excludeLocations);

				return new UnitRange(walkableTiles, attackableTiles[0], attackableTiles[1]);
			}
		}

		/// <summary>
		/// Cost 5000 nodes count only when a friendly unit there can load this unit; other nodes
		/// count unless an enemy holds them; excluded tiles are removed at the end.
		/// </summary>
		private TileModelCollection GetWalkableTiles(MoveCostStorage moveCostStorage, List<TileModel> excludeLocations)
		{
			TileModelCollection walkableTiles = new TileModelCollection();
			foreach (var node in moveCostStorage.tilesInRange)
			{
				//unit stacking or loading
				if (node.cost == 5000)
				{
					TileModel tile = node.tile;
					if (tile.unit != null && !tile.unit.IsEnemy(unit) && tile.unit.CanLoadUnit(unit))
					{
						walkableTiles.AddTile(tile);
					}
				}
				else
				{
					TileModel tile = node.tile;
					if ((tile.unit == null || !tile.unit.IsEnemy(unit)))
						walkableTiles.AddTile(tile);

				}
			}

			//Exclude locations
			if (excludeLocations != null)
			{
				foreach (TileModel tile in excludeLocations)
				{
					walkableTiles.RemoveTile(tile);
				}
			}

			return walkableTiles;
		}

		/// <summary>
		/// Returns [0] tiles a charge can cross and [1] enemy tiles at lane ends. Lanes start from
		/// the unit's current tile unless it is excluded, and from every tile of the reduced range
		/// once per move-and-act attack; repeats add nothing because every merge is unique.
		/// </summary>
		private TileModelCollection[] GetChargerTiles(TileModelCollection walkableTiles, List<TileModel> excludeLocations)
		{
			TileModelCollection chargerTiles = new TileModelCollection();
			TileModelCollection chargerAttackableTiles = new TileModelCollection();

			//exclude locations
			if (excludeLocations == null || !excludeLocations.Contains(unit.currentTile))
			{
				// Each direction is tried only when the first step stays inside the grid.
				if (unit.currentTile.position.y > 0)
				{
					TileModelCollection[] tiles = GetChargeLane(unit.currentTile.position, Point2.north);
					chargerTiles.AddRangeUnique(tiles[0]);
					chargerAttackableTiles.AddRangeUnique(tiles[1]);
				}
				if (unit.currentTile.position.y < grid.gridHeight - 1)
				{
					TileModelCollection[] tiles = GetChargeLane(unit.currentTile.position, Point2.south);
					chargerTiles.AddRangeUnique(tiles[0]);
					chargerAttackableTiles.AddRangeUnique(tiles[1]);
				}
				if (unit.currentTile.position.x > 0)
				{
					TileModelCollection[] tiles = GetChargeLane(unit.currentTile.position, Point2.west);
					chargerTiles.AddRangeUnique(tiles[0]);
					chargerAttackableTiles.AddRangeUnique(tiles[1]);
				}
				if (unit.currentTile.position.x < grid.gridWidth - 1)
				{
					TileModelCollection[] tiles = GetChargeLane(unit.currentTile.position, Point2.east);
					chargerTiles.AddRangeUnique(tiles[0]);
					chargerAttackableTiles.AddRangeUnique(tiles[1]);
				}
			}

			foreach (var attack in unit.GetAttackComponents())
			{
				if (attack.canMoveAndAct)
				{
					foreach (TileModel walkableTile in walkableTiles)
					{
						if (walkableTile.position.y > 0)
						{
							TileModelCollection[] tiles = GetChargeLane(walkableTile.position, Point2.north);
							chargerTiles.AddRangeUnique(tiles[0]);
							chargerAttackableTiles.AddRangeUnique(tiles[1]);
						}
						if (walkableTile.position.y < grid.gridHeight - 1)
						{
							TileModelCollection[] tiles = GetChargeLane(walkableTile.position, Point2.south);
							chargerTiles.AddRangeUnique(tiles[0]);
							chargerAttackableTiles.AddRangeUnique(tiles[1]);
						}
						if (walkableTile.position.x > 0)
						{
							TileModelCollection[] tiles = GetChargeLane(walkableTile.position, Point2.west);
							chargerTiles.AddRangeUnique(tiles[0]);
							chargerAttackableTiles.AddRangeUnique(tiles[1]);
						}
						if (walkableTile.position.x < grid.gridWidth - 1)
						{
							TileModelCollection[] tiles = GetChargeLane(walkableTile.position, Point2.east);
							chargerTiles.AddRangeUnique(tiles[0]);
							chargerAttackableTiles.AddRangeUnique(tiles[1]);
						}
					}
				}
			}

			return new TileModelCollection[]
			{
				(TileModelCollection)chargerTiles.ToList<TileModel>(),
				(TileModelCollection)chargerAttackableTiles.ToList<TileModel>()
			};
		}

		/// <summary>
		/// Steps from pos in one direction, collecting passable tiles, friendly-occupied ones
		/// included, until it leaves the grid, meets a tile with cost -1, or meets an enemy. E.g.
		/// from (0,0) east with (1,0) and (2,0) free and an enemy at (3,0): lane [(1,0),(2,0)],
		/// attackable [(3,0)].
		/// </summary>
		private TileModelCollection[] GetChargeLane(Point2 pos, Point2 direction)
		{
			TileModelCollection chargerTiles = new TileModelCollection();
			TileModelCollection chargerAttackableTiles = new TileModelCollection();

			TileModel tile = grid.GetTileAt(pos);

			while (true)
			{
				Point2 newPosition = tile.position + direction;
				Point2 oldPosition = tile.position;
				if (newPosition.x >= 0 && newPosition.y >= 0 && newPosition.x < grid.gridWidth && newPosition.y < grid.gridHeight)
				{
					tile = grid.GetTileAt(newPosition);

					if (tile == null)
						break;

					if ((tile.unit != null) && tile.unit.IsEnemy(unit))
					{
						TileModel tmpTile = grid.GetTileAt(oldPosition);
						// The enemy counts only if the tile before it is empty and already in this
						// lane, so an enemy right next to pos is never added.
						if (tmpTile != null && tmpTile.unit == null && chargerTiles.ContainsTile(tmpTile))
						{
							chargerAttackableTiles.AddTileUnique(tile);
						}
						break;
					}

					if (tile.fastMoveCostLookup[unit.movementTypeHash].movementCost == -1)
					{
						break;
					}

					chargerTiles.AddTileUnique(tile);
				}
				else
					break;
			}

			return new TileModelCollection[]
			{
				(TileModelCollection)chargerTiles.ToList<TileModel>(),
				(TileModelCollection)chargerAttackableTiles.ToList<TileModel>()
			};
		}

		/// <summary>
		/// Returns [0] tiles in attack range and [1] area-of-effect tiles outside that range.
		/// Ranges come from the current tile for every attack unless that tile is excluded, and
		/// from each empty walkable tile for move-and-act attacks.
		/// </summary>
		private TileModelCollection[] GetAttackableTiles(TileModelCollection walkableTiles, List<TileModel> excludeLocations)
		{
			TileModelCollection attackableTiles = new TileModelCollection();
			TileModelCollection aoeTiles = new TileModelCollection();

			if (excludeLocations == null || !excludeLocations.Contains(unit.currentTile))
			{
				foreach (AttackComponentModel attack in unit.GetAttackComponents())
				{
					TileModelCollection tempAttackableTiles = grid.GetTilesInRange(unit.currentTile.position, attack.range);
					attackableTiles.AddRangeUnique(tempAttackableTiles);

					if (attack.IsAoeAttack())
						foreach (TileModel tile in tempAttackableTiles)
						{
							TileModelCollection tempAoeTiles = grid.GetTilesByOffset(tile.position, attack.aoe);
							aoeTiles.AddRangeUnique(tempAoeTiles);
						}
				}
			}

			//Special case where the unit also has an attack that can be performed after moving
			foreach (AttackComponentModel attack in unit.GetAttackComponents())
			{
				if (attack.canMoveAndAct)
				{
					foreach (TileModel walkableTile in walkableTiles)
					{
						if (walkableTile.unit == null)
						{
							TileModelCollection tempAttackableTiles = grid.GetTilesInRange(walkableTile.position, attack.range);
							attackableTiles.AddRangeUnique(tempAttackableTiles);

							if (attack.IsAoeAttack())
								foreach (TileModel tile in tempAttackableTiles)
								{
									TileModelCollection tempAoeTiles = grid.GetTilesByOffset(tile.position, attack.aoe);
									aoeTiles.AddRangeUnique(tempAoeTiles);
								}
						}
					}

					// Removes building-held tiles from the whole set gathered so far, including
					// those added by other attacks from the current tile.
					if (!attack.canTargetBuildings)
					{
						foreach (TileModel tempTile in attackableTiles.ToList<TileModel>())
						{
							if (tempTile.unit != null && tempTile.unit.isBuilding)
							{
								attackableTiles.RemoveTile(tempTile);
							}
						}
					}
				}
			}

			//Try not to include attackable tiles in aoeTiles list
			aoeTiles = (TileModelCollection)aoeTiles.ToList<TileModel>().Where(t => !attackableTiles.Contains(t)).ToList<TileModel>();

			return new TileModelCollection[]
			{
				(TileModelCollection)attackableTiles.ToList<TileModel>(),
				(TileModelCollection)aoeTiles.ToList<TileModel>()
			};
		}
	}
}
