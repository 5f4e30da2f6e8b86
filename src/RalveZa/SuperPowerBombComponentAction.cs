/*
 * Drives the bomb super power. Activation registers a cancel handler, makes every map tile a
 * target through a TileClickFlow, and draws the whole grid as range from the HQ. The flow's first
 * click previews the bomb's area around the chosen tile, with reticles on enemies and separate
 * damage numbers for units and buildings. The confirm click builds and executes the command for
 * that tile. Cancel, or a click outside the play area, tears down the flow and visuals, while
 * CleanUp reports the cancellation.
 */
using System.Collections.Generic;
using System.Linq;
using RalveZa.EntitySelectionSystem;
using UnityEngine;

namespace RalveZa
{
    public class SuperPowerBombComponentAction : BaseSuperPowerComponentAction<SuperPowerBombComponentModel, BombSuperPowerAction, SuperPowerBombPlayerCommand>
    {
        [Inject]
        public SetSuperPowerCancelSignal setSuperPowerCancelSignal { get; set; }

        [Inject]
        public SuperPowerDeactivateIndicatorSignal superPowerDeactivateIndicatorSignal { get; set; }

        [Inject]
        public SuperPowerWasCancelledSignal superPowerWasCancelledSignal { get; set; }

        private List<TileModel> allTiles;
        private TileClickFlow tileClickFlow;

        public override void OnSuperPowerActivated()
        {
            CancelMatchAction cancelMatchAction = new CancelMatchAction();
            setSuperPowerCancelSignal.Dispatch(cancelMatchAction, OnCancelClicked);

            allTiles = currentMatchService.currentMatch.map.grid.GetAllTiles();
            tileClickFlow = new TileClickFlow(blackboard.tileClickManager);
            tileClickFlow.SetupTiles((TileModelCollection)allTiles);

            tileClickFlow.tileClicked.AddListener(OnTileSelected);
            tileClickFlow.confirmTileClicked.AddListener(OnConfirm);

            // AddOnce means only the first outside click after activation interrupts.
            blackboard.selectionProvider.clickedOutsidePlayAreaSignal.AddOnce(OnInterrupt);

            // Matches the first building whose id contains "hq", not only an id equal to it.
            var hq = blackboard.selectionProvider.controllingPlayer.buildings.Find(building => building.id.Contains("hq"));
            blackboard.unitRangeViewManager.SetMovementRange((TileModelCollection)allTiles, hq.currentTile);
        }

        private void OnInterrupt()
        {
            OnCancelClicked(null, false);
        }

        private void OnConfirm(TileModel tileModel)
        {
            SuperPowerBombPlayerCommand superPowerBombPlayerCommand = CreateCommand();
            // The command needs only the target tile's uid.
            superPowerBombPlayerCommand.Init(tileModel.uid);
            blackboard.commandManager.ExecuteCommand(superPowerBombPlayerCommand);
        }

        private void OnTileSelected(TileModel tileModel)
        {
            BuildingModel playerHQ = null;
            // Same search as in activation; the HQ's unit decides which side counts as enemy in
            // the previews below.
            foreach (BuildingModel b in blackboard.selectionProvider.controllingPlayer.buildings)
            {
                if (b.id.Contains("hq"))
                {
                    playerHQ = b;
                    break;
                }
            }

            UnitModel unit = playerHQ.associatedUnitBuilding;
            MapModel map = currentMatchService.currentMatch.map;
            // The area is the component's offset list applied to the clicked tile, so its shape
            // comes from component data rather than a fixed pattern.
            TileModelCollection tiles = (TileModelCollection)map.grid.GetTilesByOffset(tileModel.position, activatedComponent.aoe).ToList();
            // Clearing extra targets first stops previews from an earlier clicked tile staying on
            // screen.
            blackboard.reticleVisualsManager.ClearAdditionalTargets();
            blackboard.unitRangeViewManager.ShowAoe(tiles, tileModel);

            var selectedEnemies = (TileModelCollection)tiles.Where(t => t.unit != null && t.unit.IsEnemy(unit)).ToList();
            blackboard.unitRangeViewManager.ShowAttackReticles(selectedEnemies, tileModel);

            blackboard.unitRangeViewManager.ShowConfirmHighlight(tileModel);

            List<UnitModel> units = tiles.Where(t => t.unit != null && t.unit.IsEnemy(unit) && !t.unit.isBuilding).Select(t => t.unit).ToList();
            // Non-building enemies show damage and buildings show damageBuilding, both taken
            // straight from the component without scaling.
            blackboard.reticleVisualsManager.SetDamagePreviewOnUnit(units, activatedComponent.damage);

            List<UnitModel> buildings = tiles.Where(t => t.unit != null && t.unit.IsEnemy(unit) && t.unit.isBuilding).Select(t => t.unit).ToList();
            blackboard.reticleVisualsManager.SetDamagePreviewOnUnit(buildings, activatedComponent.damageBuilding);
        }

        private void OnCancelClicked(IMatchAction matchAction, bool b)
        {
            // The indicator is switched off first, then the range, flow and reticle visuals are
            // torn down.
            superPowerDeactivateIndicatorSignal.Dispatch();
            
            blackboard.unitRangeViewManager.CleanUp();

            tileClickFlow.CleanUp();
            blackboard.reticleVisualsManager.CleanUp();
            blackboard.unitRangeViewManager.CleanUp();
        }

        public override void CleanUp()
        {
            // The cancelled signal goes out on every CleanUp, before the base cleanup runs.
            superPowerWasCancelledSignal.Dispatch();
            base.CleanUp();
        }
    }
}
