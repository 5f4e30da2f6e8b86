/*
 * Defines a grid cell and an ordered set of cells. TileModel holds a fixed uid and position plus
 * the terrain, unit and loot on it; it measures distance through Point2.GridDistance and compares
 * equal by position. TileModelCollection keeps tiles in a list for order and indexing and in a
 * dictionary keyed by uid for membership. Every add and remove path updates both containers, and a
 * uid can appear only once. GridModel builds its query results from these collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    public class TileModel
    {
        /// <summary>
        /// uid and position are readonly, so a tile's identity is fixed at construction, while
        /// terrain, unit and loot can be swapped at any time.
        /// </summary>
        public readonly int uid;
        public readonly Point2 position;
        public TerrainModel terrain;
        public UnitModel unit;
        public LootModel loot;
        /// <summary>
        /// Maps an int key to a movement cost entry; nothing in this class fills or reads it.
        /// </summary>
        public Dictionary<int, UnitGroupMovementCostVO> fastMoveCostLookup;

        public TileModel(int uid, int x, int y)
        {
            this.uid = uid;
            position = new Point2(x, y);
        }

        public int Distance(TileModel otherModel)
        {
            return Point2.GridDistance(position, otherModel.position);
        }

        /// <summary>
        /// After the null, reference and exact-runtime-type checks, equality comes down to position
        /// alone; uid and contents are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((TileModel) obj);
        }

        protected bool Equals(TileModel other)
        {
            return position.x == other.position.x && position.y == other.position.y;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mixes uid with the position's hash using multiply and xor; unchecked lets the
                // multiplication wrap on overflow instead of throwing.
                int hashCode = uid;
                hashCode = (hashCode*397) ^ position.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString()
        {
            return $"[{terrain} ({position.x},{position.y})]";
        }

        public bool IsAdjacent(TileModel selectedTile)
        {
            // True only when GridDistance is exactly 1.
            return Distance(selectedTile) == 1;
        }

        /// <summary>
        ///     Checks if the current tile conceals units placed on it
        /// </summary>
        /// <returns></returns>
        public bool ConcealsUnits()
        {
            // Concealment depends on the terrain id alone, and any other id returns false. terrain
            // must be set, because its id is read directly.
            if (terrain.id == "wood" || terrain.id == "reef" || terrain.id == "mist")
            {
                return true;
            }
            return false;
        }
    }

    public class TileModelCollection : IEnumerable<TileModel>
    {
        /// <summary>
        /// Storage in insertion order, used by enumeration, the indexer and GetRange.
        /// </summary>
        private readonly List<TileModel> tiles;

        /// <summary>
        /// Keyed by uid; gives constant-time membership checks and enforces one tile per uid.
        /// </summary>
        private readonly Dictionary<int, TileModel> tileMap;

        public TileModelCollection()
        {
            tiles = new List<TileModel>();
            tileMap = new Dictionary<int, TileModel>();
        }

        public TileModelCollection(TileModelCollection other)
        {
            // Copies both containers, so adding or removing on the copy leaves the other
            // collection untouched; the tile objects themselves are shared.
            tiles = new List<TileModel>(other.tiles);
            tileMap = new Dictionary<int, TileModel>(other.tileMap);
        }

        public TileModelCollection(List<TileModel> tiles)
        {
            this.tiles = new List<TileModel>();
            tileMap = new Dictionary<int, TileModel>();
            // Goes through AddTile, so a duplicate uid in the input is logged and kept once.
            foreach (TileModel tile in tiles)
            {
                AddTile(tile);
            }
        }

        public TileModelCollection(TileModel tile)
        {
            tiles = new List<TileModel>();
            tileMap = new Dictionary<int, TileModel>();
            AddTile(tile);
        }

        public int Count
        {
            get { return tiles.Count; }
        }

        public TileModelCollection AddTile(TileModel tile)
        {
            // A repeated uid is logged as an error and ignored rather than thrown; returning this
            // lets calls be chained.
            if (tileMap.ContainsKey(tile.uid))
            {
                BattleCoreLogger.Error("Tile already exists: " + tile + "(" + tile.uid + ")");
            }
            else
            {
                tiles.Add(tile);
                tileMap[tile.uid] = tile;
            }
            return this;
        }

        public void RemoveTile(TileModel tile)
        {
            // List.Remove drops the first tile equal by position, while the map is keyed by uid; a
            // uid missing from the map only triggers a warning.
            tiles.Remove(tile);
            if (!tileMap.ContainsKey(tile.uid))
            {
                BattleCoreLogger.Warn("Tile uid '" + tile.uid + "' does not exist in collection!");
            }
            else
            {
                tileMap.Remove(tile.uid);
            }
        }

        public void Clear()
        {
            tileMap.Clear();
            tiles.Clear();
        }

        public bool ContainsKey(int uid)
        {
            return tileMap.ContainsKey(uid);
        }

        public bool ContainsTile(TileModel tile)
        {
	        // A null tile is reported as absent instead of failing on tile.uid.
	        if (tile == null) return false;
            return tileMap.ContainsKey(tile.uid);
        }

        public bool ContainsTile(int x, int y)
        {
            // A linear scan over positions, unlike the uid checks, which use the map.
            return tiles.Any(tile => tile.position.x == x && tile.position.y == y);
        }

        public IEnumerator<TileModel> GetEnumerator()
        {
            return tiles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public TileModel this[int i]
        {
            // The index follows insertion order; an index out of range throws
            // ArgumentOutOfRangeException.
            get { return tiles[i]; }
        }

        /// <summary>
        /// Skips uids already present without logging, unlike AddTile.
        /// </summary>
        public void AddRangeUnique(IEnumerable<TileModel> tileRange)
        {
            foreach (TileModel range in tileRange)
            {
                var uid = range.uid;
                if (!ContainsKey(uid))
                {
                    AddTile(range);
                }
            }
        }

        public void AddTileUnique(TileModel tile)
        {
            if (!ContainsKey(tile.uid))
            {
                AddTile(tile);
            }
        }

        public List<int> GetAllUids()
        {
            return tiles.Select(tile => tile.uid).ToList();
        }

        public TileModelCollection GetRange(int start, int count = -1)
        {
            // A count of -1 passes Count - 1 as the length, so with 5 tiles GetRange(0) returns
            // the first 4. start plus that length must fit within Count, or List.GetRange throws.
            return new TileModelCollection(tiles.GetRange(start, count == -1 ? tiles.Count-1 : count));
        }

        public List<int> GetPathUids()
        {
            // Same result as GetAllUids: uids in insertion order.
            return tiles.ConvertAll(tile => tile.uid);
        }

        public static implicit operator List<TileModel>(TileModelCollection tileCollection)
        {
            // Produces a new list, so changing it doesn't change the collection.
            return new List<TileModel>(tileCollection.tiles);
        }

        public static implicit operator TileModelCollection(List<TileModel> tiles)
        {
            // Builds through the list constructor, so a duplicate uid is logged and dropped.
            return new TileModelCollection(tiles);
        }

        public void AddRange(TileModelCollection tilesToAdd)
        {
            foreach (TileModel tile in tilesToAdd)
            {
                // Uses AddTile, so each overlap with an existing tile is logged as an error;
                // AddRangeUnique merges without logging.
                AddTile(tile);
            }
        }

        /// <summary>
        /// Filters the list and drops the removed tiles' uids from the uid map.
        /// </summary>
        public void RemoveAll(Predicate<TileModel> p)
        {
            // A single pass removes matching tiles from the list and their uids from the map,
            // keeping both in step; the predicate runs once per tile.
            tiles.RemoveAll(tile =>
            {
                if (!p(tile)) return false;
                tileMap.Remove(tile.uid);
                return true;
            });
        }

        public override string ToString()
        {
            return tiles.PrintElements ();
        }
    }
}
