/*
 * Runs the teleport super power as a three-stage tap sequence. Activation highlights every unit of
 * the controlling player that is not loaded into another unit. Tapping one stores it, stacks the
 * current listeners and offers the free, passable tiles within teleportRange. Tapping a
 * destination marks it and adds a confirm listener there, moving that listener if another
 * destination is picked; tapping the marked tile again executes the teleport for the stored unit.
 * Cancel, a click outside the play area or a click on an unrelated tile all end in CleanUp, which
 * removes whichever listeners were added and signals cancellation.
 */
using System.Linq;
using RalveZa.EntitySelectionSystem;
using UnityEngine;

namespace RalveZa
{
    public class SuperPowerTeleportComponentAction : BaseSuperPowerComponentAction<SuperPowerTeleportComponentModel, TeleportSuperPowerAction, SuperPowerTeleportPlayerCommand>
    {
        [Inject]
        public SuperPowerDeactivateIndicatorSignal superPowerDeactivateIndicatorSignal { get; set; }
        
        [Inject]
        public IMovementCostDataProvider movementCostDataProvider { get; set; }
        
        [Inject]
        public SetSuperPowerCancelSignal setSuperPowerCancelSignal { get; set; }

        [Inject]
        public SuperPowerWasCancelledSignal superPowerWasCancelledSignal { get; set; }

        [Inject(NamedInjection.TILE_HIGHLIGHTS_VIEW)]
        public TileHighlightsView tileHighlightsView { get; set; }
        
        private TileModelCollection unitTiles;
        private TileModelCollection unitMoveableTiles;
        private TileModel currentSelectedDestination;
        private UnitModel selectedUnit;

        public override void OnSuperPowerActivated()
        {
            CancelMatchAction cancelMatchAction = new CancelMatchAction();
            setSuperPowerCancelSignal.Dispatch(cancelMatchAction, OnCancelClicked);

            // Both interrupts are one-shot, so each can fire at most once per activation.
            blackboard.selectionProvider.clickedOutsidePlayAreaSignal.AddOnce(OnInterrupt);
            blackboard.tileClickManager.unrelatedTileClicked.AddOnce(OnInterrupt);
            
            unitTiles = new TileModelCollection();
            foreach (UnitModel unit in blackboard.selectionProvider.controllingPlayer.units)
            {
                if (unit.isLoadedIntoUnit == false)
                {
                    // Units loaded into another unit are left out, so only units standing on the
                    // map can be picked.
                    unitTiles.AddTile(unit.currentTile);
                }
            }
            
            blackboard.tileClickManager.AddTileListener(unitTiles, OnUnitTileSelected);
            // An empty set skips highlighting, because the first tile is needed as the origin.
            if (unitTiles.Any())
            {
                blackboard.unitRangeViewManager.SetLoadHightlights(unitTiles, unitTiles[0]);
            }

            // Reset so that a CleanUp after a fresh activation does not touch a destination set
            // from an earlier selection.
            unitMoveableTiles = null;
            selectedUnit = null;
        }

        private void OnInterrupt()
        {
            superPowerDeactivateIndicatorSignal.Dispatch();
            CleanUp();
        }

        public override void CleanUp()
        {
            base.CleanUp();

            if (unitTiles != null)
            {
                blackboard.tileClickManager.RemoveTileListener(unitTiles, OnUnitTileSelected);
            }

            if (unitMoveableTiles != null)
            {
                blackboard.tileClickManager.RemoveTileListener(unitMoveableTiles, OnMapTileSelected);
            }

            if (currentSelectedDestination != null)
            {
                blackboard.tileClickManager.RemoveTileListener(currentSelectedDestination, OnConfirm);
                // Destination and unit are reset so a later activation starts without them.
                currentSelectedDestination = null;
            }
            selectedUnit = null;
            blackboard.unitRangeViewManager.ClearStack();
            blackboard.unitRangeViewManager.CleanUp();
            superPowerWasCancelledSignal.Dispatch();
        }

        private void OnUnitTileSelected(TileModel tileModel)
        {
            selectedUnit = tileModel.unit;

            // The unit-tile listeners are pushed aside so the destination listeners added below
            // take over.
            blackboard.tileClickManager.PushTileListenersToStack();
            
            unitMoveableTiles = new TileModelCollection();
            foreach (TileModel tile in currentMatchService.currentMatch.map.grid.GetTilesInRange(tileModel.position, activatedComponent.teleportRange))
            {
                // Excludes the unit's own tile and any occupied tile.
                if (tile.uid != tileModel.uid && tile.unit == null)
                {
                    // A tile qualifies only if its cost table has an entry for this unit's
                    // movement type with a cost above zero; a missing entry or a cost of 0 leaves
                    // it out.
                    if (tile.fastMoveCostLookup.TryGetValue(selectedUnit.movementTypeHash, out UnitGroupMovementCostVO movementCost) && movementCost.movementCost > 0)
                    {
                        unitMoveableTiles.AddTile(tile);
                    }
                }
            }
            blackboard.tileClickManager.AddTileListener(unitMoveableTiles, OnMapTileSelected);

            // A new highlight layer is pushed on top of the unit highlights before the
            // destinations are drawn.
            blackboard.unitRangeViewManager.PushHighlights();
            if (unitMoveableTiles.Any())
            {
                blackboard.unitRangeViewManager.SetMovementRange(unitMoveableTiles, unitMoveableTiles[0], isTeleport: true);
            }
        }
        
        private void OnMapTileSelected(TileModel tileModel)
        {
            // Choosing a different tile moves the confirm listener; tapping the marked tile again
            // keeps it, so that tap reaches OnConfirm.
            if (currentSelectedDestination != null && tileModel != currentSelectedDestination)
            {
                blackboard.tileClickManager.RemoveTileListener(currentSelectedDestination, OnConfirm);
                // The shared destination set is kept whole so every valid tile stays selectable.
                blackboard.unitRangeViewManager.SetMovementRange(unitMoveableTiles, currentSelectedDestination, isTeleport: true);
            }

            currentSelectedDestination = tileModel;

            // The Load highlight marks the chosen destination directly on the tile view.
            tileHighlightsView.SetHighlight(TileHighlightType.Load, tileModel.position, tileModel.position, 0);
            blackboard.tileClickManager.AddTileListener(tileModel, OnConfirm);
        }
        
        private void OnConfirm(TileModel tileModel)
        {
            // The indicator is switched off before the null check, so it goes off even when no
            // command is created.
            superPowerDeactivateIndicatorSignal.Dispatch();
            SuperPowerTeleportPlayerCommand superPowerTeleportPlayerCommand = CreateCommand();
            if (superPowerTeleportPlayerCommand == null)
            {
                return;
            }
            // selectedUnit was set in OnUnitTileSelected, and the destination is the tapped tile.
            superPowerTeleportPlayerCommand.Init(selectedUnit.uid, tileModel.uid);
            blackboard.commandManager.ExecuteCommand(superPowerTeleportPlayerCommand);
        }
        
        private void OnCancelClicked(IMatchAction matchAction, bool b)
        {
            superPowerDeactivateIndicatorSignal.Dispatch();
            CleanUp();
        }
    }
}
