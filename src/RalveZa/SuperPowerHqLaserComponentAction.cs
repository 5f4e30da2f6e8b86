/*
 * Offers and runs the HQ laser super power. The menu item is valid only while the opponent of the
 * controlling player has an HQ. Activation registers a cancel handler, centers the camera on the
 * opponent's HQ tile, highlights it and listens on that one tile, so a single tap there executes
 * the command. CleanUp, reached directly or through cancel, removes that listener, clears the
 * highlight stack and signals cancellation.
 */
using RalveZa.EntitySelectionSystem;
using UnityEngine;

namespace RalveZa
{
    public class SuperPowerHqLaserComponentAction : BaseSuperPowerComponentAction<SuperPowerLaserComponentModel,HqLaserSuperPowerAction, SuperPowerHqLaserPlayerCommand>
    {
        [Inject]
        public IMatchCameraService matchCameraService { get; set; }

        [Inject]
        public SetSuperPowerCancelSignal setSuperPowerCancelSignal { get; set; }
        
        [Inject]
        public SuperPowerWasCancelledSignal superPowerWasCancelledSignal { get; set; }

        private TileModel targetHqTile;

        protected override HqLaserSuperPowerAction CreateActionMenuItem(SuperPowerLaserComponentModel attachedSuperPower, int index)
        {
            PlayerStateModel opponent = blackboard.currentMatchService.currentMatch.state.playerStates.GetOpponent(blackboard.selectionProvider.controllingPlayer);
            bool opponentExists = opponent.HasHq;

            HqLaserSuperPowerAction superPowerAction = base.CreateActionMenuItem(attachedSuperPower, index);
            superPowerAction.isValid = opponentExists;
            return superPowerAction;
        }

        public override void OnSuperPowerActivated()
        {
            CancelMatchAction cancelMatchAction = new CancelMatchAction();
            setSuperPowerCancelSignal.Dispatch(cancelMatchAction, OnCancelClicked);

            // Here the opponent is found from the owner of the unit carrying the component,
            // whereas the menu check uses the controlling player.
            PlayerStateModel opponent = blackboard.currentMatchService.currentMatch.state.playerStates.GetOpponent(associatedComponent.associatedUnit.owner);
            
            BuildingModel opponentHq = opponent.buildings.Find(building => building.id == "hq");
            targetHqTile = opponentHq.currentTile;
            matchCameraService.CenterOnto(new TileModel[] { targetHqTile });
            blackboard.unitRangeViewManager.ShowConfirmHighlight(targetHqTile);

            // Only this tile responds, and there is no separate select-then-confirm step.
            blackboard.tileClickManager.AddTileListener(targetHqTile, OnConfirm);
        }

        private void OnConfirm(TileModel tileModel)
        {
            SuperPowerHqLaserPlayerCommand superPowerHqLaserPlayerCommand = CreateCommand();
            // A null command ends the confirm without executing anything.
            if (superPowerHqLaserPlayerCommand == null)
            {
                return;
            }
            blackboard.commandManager.ExecuteCommand(superPowerHqLaserPlayerCommand);
        }

        public override void CleanUp()
        {
            base.CleanUp();

            // targetHqTile stays null until activation, so a cleanup before activation removes no
            // listener.
            if (targetHqTile != null)
            {
                blackboard.tileClickManager.RemoveTileListener(targetHqTile, OnConfirm);
            }
            
            blackboard.unitRangeViewManager.ClearStack();
            blackboard.unitRangeViewManager.CleanUp();
            superPowerWasCancelledSignal.Dispatch();
        }
        
        private void OnCancelClicked(IMatchAction matchAction, bool b)
        {
            CleanUp();
        }
    }
}
