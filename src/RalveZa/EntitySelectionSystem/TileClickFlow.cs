/*
 * Runs a two-click choice over a set of tiles. The first click on a tile in the set selects it and
 * raises tileClicked. A second click on that same tile raises confirmTileClicked, and a click
 * outside the set while a tile is selected raises unrelatedTileClicked and clears the selection.
 * It works by swapping per-tile listeners on the TileClickManager: each tile in the set has
 * SelectTile until it is selected, and then OnSelectedTileClicked.
 */
namespace RalveZa.EntitySelectionSystem
{
    using System.Linq;

    using strange.extensions.signal.impl;

    public class TileClickFlow
    {
        private TileClickManager tileClickManager;
        private TileModelCollection associatedTiles;
        public readonly Signal<TileModel> tileClicked = new Signal<TileModel>();
        public readonly Signal<TileModel> confirmTileClicked = new Signal<TileModel>();
        public readonly Signal<TileModel> unrelatedTileClicked = new Signal<TileModel>();

        public TileClickFlow(TileClickManager tileClickManager)
        {
            this.tileClickManager = tileClickManager;
        }

        // The previously selected tile
        public TileModel previouslySelectedTile { get; private set; }
        // The currently selected tile
        public TileModel selectedTile { get; private set; }

        /// <summary>
        /// Subscribe a list of tiles to the manager.
        /// </summary>
        /// <param name="tiles">A list of tiles to select within</param>
        public void SetupTiles(TileModelCollection tiles)
        {
            // Calling SetupTiles again first unregisters the previous set and clears the
            // selection.
            if (associatedTiles != null)
            {
                CleanUp();
            }

            associatedTiles = tiles;

            // The general click signal feeds OnTileClicked, which catches clicks on tiles outside
            // the set.
            tileClickManager.tileClickedSignal.AddListener(OnTileClicked);
            tileClickManager.AddTileListener(tiles, SelectTile);
        }

        /// <summary>
        /// Unsubscribe a list of tiles from the manager.
        /// </summary>
        public void CleanUp()
        {
            ResetSelectedTile();
            previouslySelectedTile = null;

            if (associatedTiles != null)
            {
                tileClickManager.RemoveTileListener(associatedTiles, SelectTile);
            }
        }

        public void ResetSelectedTile()
        {
            if (selectedTile != null)
            {
                // Gives the tile back its ordinary SelectTile listener, so clicking it again
                // starts a new selection.
                tileClickManager.RemoveTileListener(selectedTile, OnSelectedTileClicked);
                tileClickManager.AddTileListener(selectedTile, SelectTile);
            }

            selectedTile = null;
        }

        public void SelectTile(TileModel tile)
        {
            // Saved before the reset below, so previouslySelectedTile holds the tile selected
            // before this call, or null.
            previouslySelectedTile = selectedTile;

            // Remove previous tile listener.
            if (selectedTile != null)
            {
                ResetSelectedTile();
            }

            selectedTile = tile;

            // Passing null only clears the selection and dispatches nothing.
            if (selectedTile != null)
            {
                tileClickManager.RemoveTileListener(tile, SelectTile);
                tileClickManager.AddTileListener(tile, OnSelectedTileClicked);
                tileClicked.Dispatch(tile);
            }
        }

        public void ConfirmMove()
        {
            // When enableConfirmMove is false, the second click does nothing and the tile stays
            // selected.
            if (tileClickManager.enableConfirmMove)
            {
                // Strips SelectTile from every other tile in the set and the confirm listener from
                // the chosen tile, so no tile in the set reacts after confirming.
                tileClickManager.RemoveTileListener(associatedTiles.Where(t => t != selectedTile), SelectTile);
                tileClickManager.RemoveTileListener(selectedTile, OnSelectedTileClicked);
                confirmTileClicked.Dispatch(selectedTile);
            }
        }

        private void OnSelectedTileClicked(TileModel tile)
        {
            ConfirmMove();
        }

        private void OnTileClicked(TileModel tile)
        {
            // Clicks on tiles in the set are left to the per-tile listeners; a click with nothing
            // selected, or on the selected tile, is ignored here.
            if (!associatedTiles.ContainsTile(tile) && selectedTile != null && selectedTile != tile)
            {
                unrelatedTileClicked.Dispatch(tile);
                ResetSelectedTile();
            }
        }
    }
}
