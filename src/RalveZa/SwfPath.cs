using System.Linq;

/*
 Represents a path to move to.
 Guarantees that tile list is not null
 total cost can only be calculated if list is not empty
 When the total cost is -1 then it is an invalid path
*/
namespace RalveZa
{
	public class SwfPath
	{
		public const int INVALID_PATH_COST = -1;

		public SwfPath(TileModelCollection path, TileModel goalTile, UnitModel unit)
		{
			this.associatedUnit = unit;
			if(path == null || path.Count == 0)
			{
				this.pathTiles = new TileModelCollection();
				this.totalCost = INVALID_PATH_COST;
			} else 
			{
				this.pathTiles = path;
				// The path may end short of the goal; this flag records whether it reached it.
				this.isLastTileGoalTile = this.pathTiles.Count > 0 && this.pathTiles.Last() == goalTile;

				this.RecalculateCosts();
			}
		}

		public SwfPath(UnitModel unit)
		{
			this.pathTiles = new TileModelCollection();
			this.totalCost = INVALID_PATH_COST;
			this.associatedUnit = unit;
		}

		public UnitModel associatedUnit { get; private set; }

		//list of tiles that need to be travelled
		public TileModelCollection pathTiles {get; private set;}

		//total cost for travelling these tiles (Movepoints)
		public int totalCost {get; private set;}

		//If path is valid for it's unit to travel
		public bool isPathValid { get { return this.totalCost != SwfPath.INVALID_PATH_COST && (this.totalCost <= this.associatedUnit.movePoints || this.associatedUnit.charger); } }

		//True if path has the goal tile that was requested as last tile
		public bool isLastTileGoalTile { get; private set; }

		//Calculate the cost for this path
		//The current tile you are standing on is not subject to a cost
		private void RecalculateCosts()
		{
			this.totalCost = 0;
			foreach(TileModel tile in this.pathTiles)
			{
				UnitGroupMovementCostVO moveCost = tile.fastMoveCostLookup[associatedUnit.movementTypeHash];

				// Only the unit's own current tile is free, wherever it sits in the list.
				this.totalCost += (tile == associatedUnit.currentTile ? 0 : moveCost.movementCost);
			}
		}

		public void OverridePathTiles(TileModelCollection overrideTiles)
		{
			// An empty or null override makes the path invalid, the same as in the constructor.
			if(overrideTiles == null || overrideTiles.Count == 0)
			{
				this.pathTiles = new TileModelCollection();
				this.totalCost = INVALID_PATH_COST;
			} else 
			{
				this.pathTiles = overrideTiles;
				this.RecalculateCosts();
			}
		}
	}
}
