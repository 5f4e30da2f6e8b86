/*
 * Offers unload actions for a carrier unit and drives the unload choice. On Init it adds an
 * UnloadUnitAction to the action menu for each loaded unit that has at least one empty, passable
 * tile within the component's range of the carrier's current location. Picking one pushes the
 * highlight, tile-listener and menu stacks, highlights the candidate tiles and shows a cancel-only
 * menu. Clicking a tile selects it, and clicking it again builds and executes an
 * UnloadUnitPlayerCommand; cancel pops all three stacks and turns dragging back on.
 */
namespace RalveZa.EntitySelectionSystem
{
    using System.Linq;


    public class UnloadComponentAction : ComponentAction<UnloadComponentModel>
    {
        /// <summary>
        /// Set when an unload action is picked, and read when the command is built.
        /// </summary>
        private UnitModel unloadingUnit;
        /// <summary>
        /// Tile waiting for a confirming second click; reset to null each time the unload choice
        /// starts.
        /// </summary>
        private TileModel selectedTileModel;

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public IMovementCostDataProvider movementCostDataProvider { get; set; }

        [Inject]
        public IAudioService audioService {get; set;}
        /// <summary>
        /// Static, so it is shared by all instances; SelectUnloadTile loads it on first use.
        /// </summary>
        private static AudioInfoVO audioInfoUnload;

        public UnloadComponentAction() : base() { }

        public override void Init()
        {
            base.Init();

            UnitModel unit = blackboard.unitManager.currentUnit;

            // An empty carrier adds no menu entries.
            if (unit.loadedUnits.Count > 0)
            {
                TileModel unitTile = blackboard.unitPathAndLocationManager.currentLocation;

                CheckTile(unitTile);
            }
        }

        private void CheckTile(TileModel tile)
        {
            UnitModel unit = blackboard.unitManager.currentUnit;

            foreach (UnitModel loadedUnit in unit.loadedUnits)
            {
                // A loaded unit with no valid tile gets no menu entry.
                var unloadTiles = GetUnloadTiles(tile, loadedUnit);

                if (unloadTiles.Count > 0)
                {
                    UnloadUnitAction unloadUnitAction = new UnloadUnitAction();
                    // The action carries the component and the loaded unit so that
                    // OnUnloadActionClicked knows which unit to unload.
                    unloadUnitAction.associatedComponent = this.associatedComponent;
                    unloadUnitAction.loadedUnit = loadedUnit;
                    
                    blackboard.actionMenuManager.AddAction(unloadUnitAction, OnUnloadActionClicked);
                }
            }
        }


        private TileModelCollection GetUnloadTiles(TileModel tile, UnitModel unit)
        {
            GridModel grid = currentMatchService.currentMatch.map.grid;

            var tilesInRange = grid.GetTilesInRange(tile.position, associatedComponent.range);

            // A tile qualifies when it has no unit, its movement cost for the loaded unit's
            // movement type is not -1, and CanEndMovementOnTile allows stopping there. For
            // example, with range 1 an occupied neighbour and a neighbour with cost -1 are both
            // left out.
            TileModelCollection availableUnloadTiles = (TileModelCollection)
                tilesInRange
                    .Where(t => t.unit == null && t.fastMoveCostLookup[unit.movementTypeHash].movementCost != -1 && unit.CanEndMovementOnTile(t))
                    .ToList();

            return availableUnloadTiles;
        }

        private void OnUnloadActionClicked(IMatchAction unitAction, bool isActive)
        {
            UnloadUnitAction unloadUnitAction = (UnloadUnitAction)unitAction;

            // Tiles are computed again at click time from the current location rather than reused
            // from Init.
            TileModel unitTile = blackboard.unitPathAndLocationManager.currentLocation;

            unloadingUnit = unloadUnitAction.loadedUnit;

            TileModelCollection unloadTiles = GetUnloadTiles(unitTile, unloadingUnit);

            // Pushes three stacks in order: highlights, tile listeners, then the menu.
            // OnCancelActionClicked pops them in the reverse order.
            blackboard.unitRangeViewManager.PushHighlights();
            blackboard.unitRangeViewManager.SetUnloadHightlights(unloadTiles, unitTile);

            blackboard.tileClickManager.PushTileListenersToStack();
            blackboard.tileClickManager.AddTileListener(unloadTiles, OnTileClicked);

            // Dragging stays off while a target tile is chosen, and only the cancel handler in
            // this code turns it back on.
            blackboard.dragIsAllowed = false;

            blackboard.actionMenuManager.PushActionsStack();
            blackboard.actionMenuManager.AddAction(new CancelMatchAction(), OnCancelActionClicked);
            blackboard.actionMenuManager.ShowActionMenu();

            // Cleared so the first tile click selects instead of confirming.
            selectedTileModel = null;
        }

        private void OnCancelActionClicked(IMatchAction unitAction, bool isActive)
        {
            blackboard.actionMenuManager.PopActionsStack();

            blackboard.tileClickManager.PopTileListenersStack();

            blackboard.unitRangeViewManager.PopHighlights();

            blackboard.dragIsAllowed = true;
            // Sets unselectWhenUnfilteredTileClicked to true whatever its value was before the
            // unload choice began.
            blackboard.tileClickManager.unselectWhenUnfilteredTileClicked = true;
        }

        private void OnTileClicked(TileModel tileModel)
        {
            // The first click on a tile selects it, and a second click on the same tile confirms.
            if (selectedTileModel == tileModel)
            {
                ConfirmUnloadTile(tileModel);
            }
            else
            {
                SelectUnloadTile(tileModel);
            }
        }

        private void SelectUnloadTile(TileModel tileModel)
        {
            // Play sound
            audioService.PlayFX(audioInfoUnload ?? (audioInfoUnload = audioService.GetAudioInfo(1593728079)), 1f, false);
            // Switches the earlier choice back to the unload highlight before the new tile gets
            // the load highlight, so only one tile looks chosen.
            if (selectedTileModel != null)
            {
                TileModelCollection oldSelectedModelCollection = new TileModelCollection();
                oldSelectedModelCollection.AddTile(selectedTileModel);
                blackboard.unitRangeViewManager.SetUnloadHightlights(oldSelectedModelCollection, oldSelectedModelCollection[0]);
            }

            TileModelCollection newSelectedModelCollection = new TileModelCollection();
            newSelectedModelCollection.AddTile(tileModel);
            blackboard.unitRangeViewManager.SetLoadHightlights(newSelectedModelCollection, newSelectedModelCollection[0]);

            selectedTileModel = tileModel;
        }

        private void ConfirmUnloadTile(TileModel tileModel)
        {
            UnloadUnitPlayerCommand unloadUnitPlayerCommand = blackboard.commandManager.CreateCommand<UnloadUnitPlayerCommand>();

            // Init's return value replaces the reference; the command carries the loaded unit's
            // uid and the target tile's uid.
            unloadUnitPlayerCommand = unloadUnitPlayerCommand.Init(unloadingUnit.uid, tileModel.uid);

            blackboard.commandManager.ExecuteCommand(unloadUnitPlayerCommand);
        }
    }
}
