/*
 * Stores a map's tiles twice: in a width-by-height array for lookup by coordinates and in a list
 * for iteration in insertion order. It also answers neighbourhood queries over those tiles. Each
 * query bounds-checks or clamps coordinates against gridWidth and gridHeight, reads tiles through
 * GetTileAt, and returns a fresh TileModelCollection, so callers can change the result without
 * touching the grid. The grid starts empty: tiles appear only through AddTile, and Clear drops
 * them all while keeping the dimensions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    public class GridModel : IEnumerable<TileModel>
    {
        public int gridWidth { get; private set; }
        public int gridHeight { get; private set; }

        /// <summary>
        /// Indexed [x, y]; a cell stays null until a tile with that position is added.
        /// </summary>
        private TileModel[,] theGrid;
        /// <summary>
        /// Every added tile in the order it was added; enumeration and GetAllTiles read this list,
        /// not the array.
        /// </summary>
        private List<TileModel> tiles;


        public GridModel(int width, int height)
        {
            theGrid = new TileModel[width, height];
            tiles = new List<TileModel>();
            gridWidth = width;
            gridHeight = height;

            Clear();
        }


        public void AddTile(TileModel tile)
        {
            // A position outside the array throws IndexOutOfRangeException. A second tile at an
            // occupied position replaces the array cell, while both tiles stay in the list.
            theGrid[tile.position.x, tile.position.y] = tile;
            tiles.Add(tile);
        }

        public TileModelCollection GetAllTiles()
        {
            // Builds a new collection from the list, so a duplicate uid is logged and kept once,
            // and later changes on either side don't reach the other.
            return new TileModelCollection(tiles);
        }

        /// Get the tiles around the tile at origin. If they exists.
        public TileModelCollection GetAdjacentTiles(Point2 origin)
        {
            // Each neighbour is added only after the matching coordinate check keeps it inside the
            // grid.
            TileModelCollection tilesAround = new TileModelCollection();

            // North
            if (origin.y > 0)
            {
                tilesAround.AddTile(GetTileAt(origin + Point2.north));
            }

            // South
            if (origin.y < gridHeight - 1)
            {
                tilesAround.AddTile(GetTileAt(origin + Point2.south));
            }

            // West
            if (origin.x > 0)
            {
                tilesAround.AddTile(GetTileAt(origin + Point2.west));
            }

            // East
            if (origin.x < gridWidth - 1)
            {
                tilesAround.AddTile(GetTileAt(origin + Point2.east));
            }

            return tilesAround;
        }

        /// Get the tiles around the tile at origin. If they exists
        public TileModelCollection GetEightAdjacentTiles(Point2 origin)
        {
            TileModelCollection w = new TileModelCollection();

            // Walks the 3x3 block around origin, skipping the centre (x and y both 0) and any cell
            // outside the grid. For example, origin (0,0) on a 5x5 grid yields (0,1), (1,0), (1,1)
            // in that order.
            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    if (origin.x + x >= 0 &&
                        origin.x + x < gridWidth &&
                        origin.y + y >= 0 &&
                        origin.y + y < gridHeight &&
                        (x != 0 || y != 0))
                    {
                        w.AddTile(GetTileAt(origin.x + x, origin.y + y));
                    }
                }
            }

            return w;
        }

        public TileModelCollection GetTilesInRadius(Point2 origin, int range)
        {
            // The scan box is the square origin plus or minus range, clamped to the grid. For
            // example, origin (1,1) with range 3 on a 10x10 grid scans x and y from 0 to 4.
            Point2 offset = new Point2(Mathf.Max(origin.x - range, 0), Mathf.Max(origin.y - range, 0));
            Point2 maxOffset = new Point2(Mathf.Min(origin.x + range, gridWidth - 1),
                Mathf.Min(origin.y + range, gridHeight - 1));

            TileModelCollection tilesInRadius = new TileModelCollection();

            for (int x = offset.x; x <= maxOffset.x; x++)
            {
                for (int y = offset.y; y <= maxOffset.y; y++)
                {
                    TileModel tTileModel = GetTileAt(x, y);

                    // The box only bounds the scan; Point2.GridDistance decides which tiles are
                    // kept.
                    if (Point2.GridDistance(tTileModel.position, origin) <= range)
                    {
                        tilesInRadius.AddTile(tTileModel);
                    }
                }
            }

            return tilesInRadius;
        }

        public TileModelCollection GetTilesInRange(Point2 origin, List<int> range)
        {

            TileModelCollection tilesInRange = new TileModelCollection();
            // Each listed radius contributes its ring. AddRangeUnique drops tiles already present,
            // so repeated radii add nothing twice, and tiles come out ring by ring in list order.
            // An empty list gives an empty collection.
            foreach (var i in range)
            {
                var tilesInCircumference = GetTilesInCircumference(origin, i);
                tilesInRange.AddRangeUnique(tilesInCircumference);
            }
            return tilesInRange;
        }

        public TileModelCollection GetTilesInCircumference(Point2 origin, int radius)
        {

            // Uses the same clamped box as GetTilesInRadius but keeps only tiles at a distance of
            // exactly radius.
            Point2 offset = new Point2(Mathf.Max(origin.x - radius, 0), Mathf.Max(origin.y - radius, 0));
            Point2 maxOffset = new Point2(Mathf.Min(origin.x + radius, gridWidth - 1),
                Mathf.Min(origin.y + radius, gridHeight - 1));

            TileModelCollection tilesInRadius = new TileModelCollection();

            for (int x = offset.x; x <= maxOffset.x; x++)
            {
                for (int y = offset.y; y <= maxOffset.y; y++)
                {
                    TileModel tTileModel = GetTileAt(x, y);

                    if (Point2.GridDistance(tTileModel.position, origin) == radius)
                    {
                        tilesInRadius.AddTile(tTileModel);
                    }
                }
            }

            return tilesInRadius;
        }

        public TileModelCollection GetTilesByOffset(Point2 origin, List<Point2> offsets)
        {
            TileModelCollection w = new TileModelCollection();
            foreach (var offset in offsets)
            {
                // An offset that lands outside the grid, or on a cell no tile was added to, gives
                // null and is skipped.
                TileModel tile = GetTileAt(origin + offset);
                if (tile == null)
                {
                    continue;
                }
                w.AddTile(tile);
            }
            return w;
        }

        public TileModelCollection GetTilesByOffset(Point2 origin, params Point2[] offsets)
        {
            // Copies the params array into a list and delegates to the list overload.
            return GetTilesByOffset(origin, new List<Point2>(offsets));
        }

        public TileModel GetTileByUid(int uid)
        {
            // Reads uid as a row-major index y * gridWidth + x. With gridWidth 10, uid 23 gives
            // row 2 and column 3, so the tile at (3, 2) is returned. A row at or past gridHeight
            // comes back null through the bounds check.
            int row = (int)(uid / gridWidth);
            int column = uid - (row * gridWidth);
            return GetTileAt(column, row);
        }

        public TileModel GetTileAt(int x, int y)
        {
            // Out-of-range coordinates return null instead of throwing; an in-range cell with no
            // tile also returns null.
            if (x < 0 || x >= gridWidth || y < 0 || y >= gridHeight) return null;
            return theGrid[x, y];
        }

        public TileModel GetTileAt(Point2 point)
        {
            return GetTileAt(point.x, point.y);
        }

        public void Clear()
        {
            // Replaces both containers with new empty ones of the current size.
            theGrid = new TileModel[gridWidth, gridHeight];
            tiles = new List<TileModel>();
        }

        //-------------------------------------------------------------
        //  get enumerator
        //-------------------------------------------------------------

        public IEnumerator<TileModel> GetEnumerator()
        {
            // Enumerates in the order tiles were added, not by coordinates.
            return tiles.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
