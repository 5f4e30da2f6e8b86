/*
 * Computes, from a start tile, the cheapest movement cost for one unit to each grid tile within
 * its move points, with a parent link on each tile to trace a route back. Init must run first to
 * build one reusable node per tile. GenerateMoveCostGrid then stamps nodes with a key hash, so
 * values left by earlier runs are ignored without clearing the grid, and it skips all work when
 * the same key is requested again. tilesInRange lists the nodes reached in the latest run.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class MoveCostNode
	{
		public TileModel tile;
		public MoveCostNode parent;
		public int cost;
		/// <summary>
		/// A node's cost and parent count only while this equals the storage's current keyHash.
		/// </summary>
		public int keyHash;

		public MoveCostNode (TileModel tile)
		{
			this.tile = tile;
		}
	}

	public class MoveCostStorage
	{
		private string unitClass = string.Empty;
		private int commandCounter = -1;
		private IPlayerCommandService playerCommandService;
		private int unitTileUid = -1;

		/// <summary>
		/// Cost marker for blocked, enemy-occupied or out-of-range tiles.
		/// </summary>
		public const int UNWALKABLE_COST = 5000;
		
		private GridModel grid;
		
		public MoveCostNode[,] moveCostGrid;
		public List<MoveCostNode> tilesInRange;
		
		private UnitModel unit;
		private int unitMovePoints;
		private UnitGroupMovementCostVO[,] fastLookUpMoveCostGrid;

		public int keyHash;
		private int count;

		public MoveCostStorage () { }
		
		public void Init (IPlayerCommandService playerCommandService, GridModel grid) 
		{
			this.playerCommandService = playerCommandService;
			this.grid = grid;
			
			moveCostGrid = new MoveCostNode[grid.gridWidth, grid.gridHeight];
			for (int i = 0; i < grid.gridWidth; i++) {
				for (int j = 0; j < grid.gridHeight; j++) {
					this.moveCostGrid[i, j] = new MoveCostNode(grid.GetTileAt(i, j));
				}
			}
		}
		
		public void GenerateMoveCostGrid (TileModel start, UnitModel unit, int keyHash, int unitMovePoints) 
		{
			// A key of -1 asks for a key derived from the command counter, unit class and tile
			// uid. The run is skipped when all three match the previous one. The growing count
			// makes each fresh key string differ from earlier ones, so stamps left by older runs
			// are not taken as current.
			if (keyHash == -1) {
				if (unit.currentTile.uid == unitTileUid && playerCommandService.commandCounter == commandCounter && unit.unitClass == unitClass) {
					return;
				}
				unitTileUid = unit.currentTile.uid;
				commandCounter = playerCommandService.commandCounter;
				unitClass = unit.unitClass;
				string keyStr = playerCommandService.commandCounter + unit.unitClass + unit.currentTile.uid + "_" + count;
				keyHash = keyStr.GetHashCode();
				count++;
			} else {
				// A caller-supplied key equal to the last one reuses the existing result.
				if (this.keyHash == keyHash) {
					return;
				}
			}

			this.unit = unit;
			this.unitMovePoints = unitMovePoints;
			this.fastLookUpMoveCostGrid = unit.fastLookUpMoveCostGrid;
			this.keyHash = keyHash;

			Queue<MoveCostNode> queue = new Queue<MoveCostNode>();
			tilesInRange = new List<MoveCostNode>();
			
			Point2 pos = start.position;
			MoveCostNode startNode = moveCostGrid[pos.x, pos.y];
			startNode.cost = 0;
			startNode.keyHash = keyHash;
			startNode.parent = null;
			
			queue.Enqueue(startNode);
			tilesInRange.Add(startNode);
			
			// Breadth-first from the start tile; a node reached again by a cheaper route has its
			// cost lowered and is queued again.
			while (true) {	
				MoveCostNode currentNode = queue.Dequeue();
				int prevCost = currentNode.cost;
				pos = currentNode.tile.position;
				//north neighbour 
				if (pos.y > 0) {
					AddTileToCostMap(currentNode, pos + Point2.north, queue, prevCost);
				}
				//south neighbour
				if (pos.y < grid.gridHeight - 1) {
					AddTileToCostMap(currentNode, pos + Point2.south, queue, prevCost);
				}
				//west neighbour 
				if (pos.x > 0) {
					AddTileToCostMap(currentNode, pos + Point2.west, queue, prevCost);
				}
				//east neighbour
				if (pos.x < grid.gridWidth - 1) {
					AddTileToCostMap(currentNode, pos + Point2.east, queue, prevCost);
				}
				
				if (queue.Count == 0) {
					break;
				}
			}
		}
		
		private void AddTileToCostMap (MoveCostNode currentNode, Point2 pos, Queue<MoveCostNode> queue, int prevCost) 
		{
			MoveCostNode node = moveCostGrid[pos.x, pos.y];
			
			//get cost for new tile
			UnitGroupMovementCostVO unitMoveCost = fastLookUpMoveCostGrid[pos.x, pos.y];
			
			//if tile has already been computed by this cost function, skip it unless this route is cheaper
			bool alreadyInRange = false;
			if (node.keyHash == keyHash) {
				// Blocked tiles and routes that are not cheaper stop here. With a node cost of 4,
				// a previous cost of 2 and a tile cost of 3, the new 5 is not cheaper and is
				// skipped; with a previous cost of 0, the new 3 replaces 4 and the node is queued
				// again.
				if (unitMoveCost.movementCost == -1 || node.cost <= prevCost + unitMoveCost.movementCost) {
					return;
				}
				// Keeps a node already listed from being added to tilesInRange twice. An
				// out-of-range node sits at UNWALKABLE_COST and was never listed, so it is added
				// when a cheaper route reaches it.
				alreadyInRange = node.cost < UNWALKABLE_COST;
			}
			node.keyHash = keyHash;
			
			if (unitMoveCost.movementCost == -1) {
				//tile is blocked
				node.cost = UNWALKABLE_COST;
				node.parent = currentNode;
				tilesInRange.Add(node);
				return;
			}
			
			float totalCost = prevCost + unitMoveCost.movementCost;
			// With 4 move points, a previous cost of 3 and a tile cost of 2, the total of 5 is out
			// of range and the tile is not listed.
			if (totalCost > unitMovePoints) {
				//exceeds movement range - tile is outside range
				node.cost = UNWALKABLE_COST;
				node.parent = null;
				return;
			}			
			
			// Tiles held by an enemy are not entered. Friendly units do not block passage.
			if (CanAddTileToCostMap(node.tile)) {
				node.cost = prevCost + unitMoveCost.movementCost;
				node.parent = currentNode;
				queue.Enqueue(node);
				if (!alreadyInRange) {
					tilesInRange.Add(node);
				}
			} else {
				node.cost = UNWALKABLE_COST;
				node.parent = null;
			}
		}
		
		private bool CanAddTileToCostMap (TileModel tile) 
		{
			bool hasUnit = (tile.unit != null);
			bool isEnemy = hasUnit && tile.unit.IsEnemy(unit);
			if (isEnemy) {
				return false;
			}

			return true;
		}
	}
}
