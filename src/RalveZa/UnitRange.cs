/*
 * Holds a range result: walkable, attackable and area-of-effect tile sets, plus a list built once
 * in the constructor from the union of walkable and attackable tiles, each tagged with both flags.
 * Membership checks use each tile's uid, and a null tile is never in range.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
	public class UnitRange
	{
		public UnitRange(TileModelCollection walkableTiles, TileModelCollection attackableTiles,
			TileModelCollection aoeTiles)
		{
			this.walkableTiles = walkableTiles;
			this.attackableTiles = attackableTiles;
			this.aoeTiles = aoeTiles;

			// Area-of-effect tiles are left out of combinedTiles; every entry is created visible
			// and not hideable.
			List<TileModel> tiles = walkableTiles.Union(attackableTiles).ToList();

			combinedTiles = new List<RangeTileModel>();
			foreach (TileModel tile in tiles)
			{
				combinedTiles.Add(new RangeTileModel(tile, IsLocationInMovementRange(tile), IsLocationInAttackRange(tile), true, false));
			}
		}

		public TileModelCollection walkableTiles { get; private set; } //Tiles that are walkable by the owner unit
		public TileModelCollection attackableTiles { get; private set; } //Tiles that are attackable by the owner unit
		public TileModelCollection aoeTiles { get; private set; } //The Area of Effect of the attack can also effect tiles that are not attackable by the attacker. Usually highlighted in red

		public List<RangeTileModel> combinedTiles { get; private set; }

		public bool IsLocationInMovementRange(TileModel tile)
		{
			return tile == null ? false : walkableTiles.ContainsKey(tile.uid);
		}

		public bool IsLocationInAttackRange(TileModel tile)
		{
			return tile == null ? false : attackableTiles.ContainsKey(tile.uid);
		}

		public bool IsLocationInRange(TileModel tile)
		{
			return tile == null ? false : IsLocationInMovementRange(tile) || IsLocationInAttackRange(tile);
		}

		public bool HasAdjacentWalkableTile(TileModel tile)
		{
			// Linear scan; true as soon as any walkable tile is adjacent to the given one.
			return walkableTiles.Any(walkableTile => walkableTile.IsAdjacent(tile));
		}

		public override string ToString()
		{
			return $"[{nameof(UnitRange)}({walkableTiles.Count})]";
		}
	}

	/// <summary>
	/// Per-tile flags for one range result; private setters mean they are set only in the
	/// constructor.
	/// </summary>
	public class RangeTileModel
	{
		public RangeTileModel(TileModel tile, bool isWalkable, bool isAttackable, bool isVisible, bool canHide)
		{
			this.tile = tile;
			this.isWalkable = isWalkable;
			this.isAttackable = isAttackable;
			this.isVisible = isVisible;
			this.canHide = canHide;
		}

		public TileModel tile { get; private set; }
		public bool isWalkable { get; private set; }
		public bool isAttackable { get; private set; }

		public bool isVisible { get; private set; }
		public bool canHide { get; private set; }
	}
}
