/*
 * Finds tile paths for a unit on a grid. RawPath refills the shared MoveCostStorage from the start
 * tile and walks parent links back from the goal; FindSmartPath instead targets a free tile beside
 * an occupied goal, and FindValidPath turns invalid results into null. When the move-cost fill
 * does not reach the goal and the unit is a charger, GetChargerPath runs a breadth-first search
 * over astarGrid, grows a straight lane back from the goal, and joins it to the move-cost route.
 * Init must run first to bind the grid and storage and build one reusable node per tile.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	public class SwfPathfinder : ISwfPathfinder
	{
		private GridModel						grid;
		private MoveCostStorage					sharedMoveCostStorage;
		/// <summary>
		/// One node per tile, reused across searches; a node belongs to the current search only
		/// while its keyHash equals pathCount.
		/// </summary>
		private MoveCostNode[,]					astarGrid;
		
		private UnitModel						unit;

		/// <summary>
		/// Taken from the unit at the start of each breadth-first search and read by position to
		/// skip tiles with cost -1.
		/// </summary>
		private UnitGroupMovementCostVO[,]		fastLookUpMoveCostGrid;

		/// <summary>
		/// Incremented per search, so older keyHash marks in astarGrid count as unvisited without
		/// clearing the grid.
		/// </summary>
		private int								pathCount;
		
		public SwfPathfinder()
		{
		}

		/// <summary>
		/// Must run before any path query; astarGrid is sized gridWidth by gridHeight and indexed
		/// [x, y].
		/// </summary>
		public void Init(MoveCostStorage moveCostStorage, MoveCostStorage moveCostStorageTemp, GridModel grid)
		{
			this.grid = grid;

			sharedMoveCostStorage = moveCostStorage;

			astarGrid = new MoveCostNode[grid.gridWidth, grid.gridHeight];
			for (int i = 0; i < grid.gridWidth; i++)
			{
				for (int j = 0; j < grid.gridHeight; j++)
				{
					astarGrid[i, j] = new MoveCostNode(grid.GetTileAt(i, j));
				}
			}
		}

		public SwfPath FindValidPath(TileModel start, TileModel goal, UnitModel unit, int keyHash = -1)
		{
			SwfPath smartPath = FindSmartPath(start, goal, unit, keyHash);

			return smartPath.isPathValid ? smartPath : null;
		}

		public SwfPath FindSmartPath(TileModel start, TileModel goal, UnitModel unit, int keyHash = -1)
		{
			// An occupied goal cannot be entered, so each free neighbouring tile is tried as the
			// end point and the cheapest valid path ending there is kept.
			if (goal.unit != null)
			{
				SwfPath bestPath = null;

				foreach (TileModel t in grid.GetAdjacentTiles(goal.position))
				{
					// Buildings and tiles held by another unit are skipped; a tile holding this
					// same unit is still allowed.
					if (t.terrain is BuildingModel || (t.unit != null && t.unit != unit))
						continue;

					SwfPath path = RawPath(start, t, unit);

					bool skip = false;

					// unit.charging here is the value RawPath just set for this neighbour's path,
					// so only a path that fell back to charging requires the neighbour's axis to
					// match the start-to-goal axis.
					Point2 axis = (goal.position - t.position).GetMajorAxis(true);
					Point2 startAxis = (goal.position - start.position).GetMajorAxis(true);

					//Don't "switch" to adjacent attack if using a charge ability and the axis is not the same as target.
					if (unit.charging && axis != startAxis)
						skip = true;

					if (path.pathTiles.Count > 0 && path.isPathValid && path.isLastTileGoalTile && unit.CanEndMovementOnTile(path.pathTiles.Last()))
					{
						// The skip test sits inside the cheaper-path test, so a charging path on
						// the wrong axis is dropped only when it would have become the new best.
						if (bestPath == null || bestPath.totalCost > path.totalCost)
						{
							if (skip)
								continue;

							bestPath = path;
						}
					}
				}
				// With no usable neighbour an empty path object is returned instead of null.
				return bestPath ?? new SwfPath(unit);
			}

			return RawPath(start, goal, unit, keyHash);
		}

		public SwfPath RawPath(TileModel start, TileModel goal, UnitModel unit, int keyHash = -1)
		{
			// Cleared first so a charge flag from an earlier query does not carry over; it is set
			// again only on the charger fallback below.
			unit.charging = false;
			//Check if goal tile is even walkable.
			UnitGroupMovementCostVO unitVO = goal.fastMoveCostLookup[unit.movementTypeHash];
			// The lookup is indexed by the unit's movement-type hash; a cost of -1 means the unit
			// cannot enter the goal, so an empty path is returned.
			if (unitVO.movementCost == -1)
			{
				return new SwfPath(unit);
			}

			// The same tile gives a one-tile path and an adjacent goal a two-tile path, neither
			// consulting movesLeft.
			if (start == goal)
			{
				TileModelCollection result = new TileModelCollection();
				result.AddTile(start);
				return new SwfPath(result, goal, unit);
			}

			//if start and goal are next to each other then return the path
			if (goal.IsAdjacent(start))
			{
				TileModelCollection result = new TileModelCollection();
				result.AddTile(start);
				result.AddTile(goal);
				return new SwfPath(result, goal, unit);
			}

			unit.charging = false;
			// Overwrites whatever the shared storage held, limited to the unit's remaining moves.
			sharedMoveCostStorage.GenerateMoveCostGrid(start, unit, keyHash, unit.movesLeft);

			Point2 point = goal.position;
			var node = sharedMoveCostStorage.moveCostGrid[point.x, point.y];

			// A node stamped with an older keyHash was not reached in this fill, and a missing
			// parent means no route from start was recorded.
			if (node.keyHash != sharedMoveCostStorage.keyHash || node.parent == null)
			{
				if (unit.charger)
				{
					unit.charging = true;
					return GetChargerPath(start, goal, unit);
				}
				return new SwfPath(unit);
			}

			// Inserting at the front while following parents puts the list in start-to-goal order.
			List<TileModel> path = new List<TileModel>();
			while (node != null)
			{
				path.Insert(0, node.tile);
				node = node.parent;
			}

			return new SwfPath(new TileModelCollection(path), goal, unit);
		}

		/// <summary>
		/// Breadth-first search from start that ignores move points; it never enters tiles held by
		/// an enemy or with cost -1, and stops on reaching goal or when the queue empties.
		/// </summary>
		public SwfPath GetPathWithoutCostCheck(TileModel start, TileModel goal, UnitModel unit)
		{
			this.unit = unit;

			fastLookUpMoveCostGrid = unit.fastLookUpMoveCostGrid;

			Queue<MoveCostNode> queue = new Queue<MoveCostNode>();
			pathCount++;
			MoveCostNode node = new MoveCostNode(start);
			node.keyHash = pathCount;
			queue.Enqueue(node);
			while (true)
			{
				node = queue.Dequeue();
				// If goal is never reached, node is left at the last tile expanded and the path is
				// traced back from there.
				if (node == null || node.tile == goal)
				{
					break;
				}
				Point2 position = node.tile.position;
				// Neighbours are tried north, south, west, east; the first to enqueue a tile
				// becomes its parent, so this order breaks ties between equal-length routes.
				if (position.y > 0)
				{
					AddTileAStarNode(node, position + Point2.north, queue);
				}
				if (position.y < grid.gridHeight - 1)
				{
					AddTileAStarNode(node, position + Point2.south, queue);
				}
				if (position.x > 0)
				{
					AddTileAStarNode(node, position + Point2.west, queue);
				}
				if (position.x < grid.gridWidth - 1)
				{
					AddTileAStarNode(node, position + Point2.east, queue);
				}
				if (queue.Count == 0)
				{
					break;
				}
			}

			List<TileModel> path = new List<TileModel>();
			while (node != null)
			{
				path.Insert(0, node.tile);
				node = node.parent;
			}

			return new SwfPath(new TileModelCollection(path), goal, unit);
		}

		/// <summary>
		/// Builds a route for a charger whose goal lies beyond its move-cost range: the
		/// breadth-first search sets node, a straight lane is then grown from there toward start
		/// until it meets a tile walkable in the shared storage, and that storage's parent chain
		/// from the lane's last tile completes the path.
		/// </summary>
		public SwfPath GetChargerPath(TileModel start, TileModel goal, UnitModel unit)
		{
			this.unit = unit;

			fastLookUpMoveCostGrid = unit.fastLookUpMoveCostGrid;

			Queue<MoveCostNode> queue = new Queue<MoveCostNode>();
			pathCount++;
			MoveCostNode node = new MoveCostNode(start);
			node.keyHash = pathCount;
			queue.Enqueue(node);
			while (true)
			{
				node = queue.Dequeue();
				if (node == null || node.tile == goal)
				{
					break;
				}
				Point2 position = node.tile.position;
				if (position.y > 0)
				{
					AddTileAStarNode(node, position + Point2.north, queue);
				}
				if (position.y < grid.gridHeight - 1)
				{
					AddTileAStarNode(node, position + Point2.south, queue);
				}
				if (position.x > 0)
				{
					AddTileAStarNode(node, position + Point2.west, queue);
				}
				if (position.x < grid.gridWidth - 1)
				{
					AddTileAStarNode(node, position + Point2.east, queue);
				}
				if (queue.Count == 0)
				{
					break;
				}
			}

			List<TileModel> path = new List<TileModel>();

			path.Insert(0, goal);

			// Reads the unit field, which was set at the top of this method.
			TileModelCollection walkableTiles = GetWalkableTiles(sharedMoveCostStorage, null);

			int offsetX = start.position.x - goal.position.x;
			int offsetY = start.position.y - goal.position.y;

			// The lane follows the axis with the larger offset, ties going to x; e.g. start (2,7),
			// goal (6,8) gives offsetX -4 and offsetY -1, so the lane steps x-1 from the goal
			// toward start's column.
			if (Math.Abs(offsetX) >= Math.Abs(offsetY))
			{
				// Keeps stepping while the current tile is not walkable, or while it is not yet in
				// start's column and the next tile toward start is walkable.
				while (!walkableTiles.ContainsTile(node.tile) || (Math.Abs(start.position.x - node.tile.position.x) > 0 && walkableTiles.ContainsTile(astarGrid[node.tile.position.x + Math.Sign(offsetX), node.tile.position.y].tile)))
				{
					node = astarGrid[node.tile.position.x + Math.Sign(offsetX), node.tile.position.y];

					// At the first impassable tile the lane collected so far is reduced to just
					// the goal and stepping continues past it; a second impassable tile ends with
					// an empty path.
					if(node.tile.fastMoveCostLookup[this.unit.movementTypeHash].movementCost != -1)
					{
						path.Insert(0, node.tile);
					} else
					{
						path.Clear();
						path.Insert(0, goal);
						while (!walkableTiles.ContainsTile(node.tile) || (Math.Abs(start.position.x - node.tile.position.x) > 0 && walkableTiles.ContainsTile(astarGrid[node.tile.position.x + Math.Sign(offsetX), node.tile.position.y].tile)))
						{
							try
							{
								node = astarGrid[node.tile.position.x + Math.Sign(offsetX), node.tile.position.y];
							}
							catch (Exception)
							{
								// A step outside astarGrid is logged and gives an empty path.
								BattleCoreLogger.Error("Error, currentNode not in astarGrid: " + node.tile.position);
								return new SwfPath(this.unit);
							}

							if (node.tile.fastMoveCostLookup[this.unit.movementTypeHash].movementCost != -1)
							{
								path.Insert(0, node.tile);
							}
							else
							{
								return new SwfPath(this.unit);
							}
						}
						break;
					}
				}
			}
			else
			{
				while (!walkableTiles.ContainsTile(node.tile) || (Math.Abs(start.position.y - node.tile.position.y) > 0 && walkableTiles.ContainsTile(astarGrid[node.tile.position.x, node.tile.position.y + Math.Sign(offsetY)].tile)))
				{
					node = astarGrid[node.tile.position.x, node.tile.position.y + Math.Sign(offsetY)];

					if (node.tile.fastMoveCostLookup[this.unit.movementTypeHash].movementCost != -1)
					{
						path.Insert(0, node.tile);
					}
					else
					{
						path.Clear();
						path.Insert(0, goal);
						while (!walkableTiles.ContainsTile(node.tile) || (Math.Abs(start.position.y - node.tile.position.y) > 0 && walkableTiles.ContainsTile(astarGrid[node.tile.position.x, node.tile.position.y + Math.Sign(offsetY)].tile)))
						{
							node = astarGrid[node.tile.position.x, node.tile.position.y + Math.Sign(offsetY)];

							if (node.tile.fastMoveCostLookup[this.unit.movementTypeHash].movementCost != -1)
							{
								path.Insert(0, node.tile);
							}
							else
							{
								return new SwfPath(this.unit);
							}
						}
						break;
					}
				}
			}

			// The lane's last tile is looked up in the shared move-cost grid, whose parents lead
			// back to start.
			node = sharedMoveCostStorage.moveCostGrid[node.tile.position.x, node.tile.position.y];
			while (node != null)
			{
				path.Insert(0, node.tile);
				node = node.parent;
			}

			return new SwfPath(new TileModelCollection(path), goal, unit);
		}

		/// <summary>
		/// Tiles from the storage's range that the unit may use: a cost 5000 node counts only if a
		/// friendly unit there can load this unit, any other node unless an enemy holds it;
		/// excluded tiles are removed last.
		/// </summary>
		private TileModelCollection GetWalkableTiles(MoveCostStorage moveCostStorage, List<TileModel> excludeLocations)
		{
			TileModelCollection walkableTiles = new TileModelCollection();
			foreach (var node in moveCostStorage.tilesInRange)
			{
				//unit stacking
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
		/// Marks the tile visited before any check, so a tile rejected as impassable or enemy-held
		/// is not retried from another neighbour in the same search; accepted tiles get currentNode
		/// as parent and join the queue.
		/// </summary>
		private void AddTileAStarNode(MoveCostNode currentNode, Point2 pos, Queue<MoveCostNode> queue)
		{
			MoveCostNode node = astarGrid[pos.x, pos.y];
			if (node.keyHash == pathCount)
			{
				return;
			}
			node.keyHash = pathCount;

			UnitGroupMovementCostVO tempMovementCostVO = fastLookUpMoveCostGrid[pos.x, pos.y];
			if (tempMovementCostVO.movementCost == -1)
			{
				return;
			}
			if (CanAddTile(node.tile))
			{
				node.parent = currentNode;
				queue.Enqueue(node);
			}
			else
			{
				// Drops a parent left from an earlier search so this rejected tile links to
				// nothing.
				node.parent = null;
			}
		}
		
		private bool CanAddTile(TileModel tile)
		{
			// Only an enemy blocks; tiles with friendly units can be passed.
			bool isSelfEnemy = tile.unit != null && tile.unit.IsEnemy(unit);

			if (isSelfEnemy)
			{
				return false;
			}
			
			return true;
		}
	}
}
