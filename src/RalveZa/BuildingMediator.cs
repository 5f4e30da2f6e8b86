/*
 * Drives a building's open and close animation from tile selections and turn ends, and sets up the
 * unit state machine it shares with other game pieces. OnRegister builds a blackboard holding the
 * model, the view and this mediator, registers the states and starts in UnitWaitingTurnStartState.
 * When the building belongs to the local player, selecting its own tile opens it. Selecting
 * another tile closes it; if a unit is being deployed from this building, the close waits a frame
 * and happens only if that deployment has ended. The isOpen flag keeps Open and Close from
 * repeating the animator call.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    public class BuildingMediator : GamePieceMediator
    {
        /// <summary>
        /// Zero seconds still makes the coroutine resume on a later frame, so
        /// WaitThenCloseIfUnitGone sees the deployment state left after the current selection has
        /// been handled.
        /// </summary>
        private const float DELAY_BEFORE_CLOSING_AFTER_UNIT_CREATION = 0f;

        [Inject]
        public BuildingView view { get; set; }
        [Inject]
        public TileSelectedSignal tileSelectedSignal { get; set; }
        [Inject]
        public IMatchPlayers matchPlayers { get; set; }
        [Inject]
        public UnitActionSystemController unitActionSystemController { get; set; }
        [Inject]
        public IAudioService audioService { get; set; }
        [Inject]
        public PlayerTurnEndedOnEnterSignal playerTurnEndedOnEnter { get; set; }

        private bool isOpen;

        /// <summary>
        /// Init may run before or after OnRegister: when the blackboard already exists its model is
        /// updated here, otherwise OnRegister copies associatedModel into the new blackboard.
        /// </summary>
        public override void Init(GamePieceModel gamePieceModel)
        {
            associatedModel = gamePieceModel;
            if (unitStateMachine.data != null)
            {
                unitStateMachine.data.model = gamePieceModel;
            }
            view.Init(gamePieceModel as BuildingModel);
        }

        public override void OnRegister()
        {
            base.OnRegister();
            tileSelectedSignal.AddListener(OnTileSelected);
            playerTurnEndedOnEnter.AddListener(OnPlayerTurnEndedOnEnter);

            UnitStateBlackboard blacboard = new UnitStateBlackboard();
            blacboard.model = associatedModel;
            blacboard.view = view;
            blacboard.mediator = this;

            unitStateMachine.Clear();
            unitStateMachine.data = blacboard;
            unitStateMachine.AddState<UnitWaitingTurnStartState>(blacboard).AddFrom<UnitFinishedTurnState>().AddFrom<UnitUnselectedState>();
            unitStateMachine.AddState<UnitUnselectedState>(blacboard).AddFrom<UnitSelectedState>().AddFrom<UnitWaitingTurnStartState>().AddFrom<UnitGhostState>().AddFrom<UnitFinishedTurnState>().AddFrom<UnitExecutingActionState>();
            unitStateMachine.AddState<UnitSelectedState>(blacboard).AddFrom<UnitUnselectedState>().AddFrom<UnitGhostState>();
            unitStateMachine.AddState<UnitExecutingActionState>(blacboard).AddFrom<UnitSelectedState>();
            // UnitFinishedTurnState gets no AddFrom states; for a building, entering it moves
            // straight on to UnitUnselectedState, which lists it as a source.
            unitStateMachine.AddState<UnitFinishedTurnState>(blacboard);
            unitStateMachine.SetInitialState<UnitWaitingTurnStartState>();
            unitStateMachine.Start();
        }
		
        private void OnDestroy()
        {
            tileSelectedSignal.RemoveListener(OnTileSelected);
            playerTurnEndedOnEnter.RemoveListener(OnPlayerTurnEndedOnEnter);
            // OnRemove is called by hand here, which also drops the base class listeners before
            // the state machine stops.
            OnRemove();
            unitStateMachine.Stop();
        }

        private void OnPlayerTurnEndedOnEnter(PlayerStateModel playerState)
        {
            Close();
        }

        private void OnTileSelected(TileModel tile)
        {
            if (associatedModel == null)
            {
                return;
            }

            // Pieces owned by anyone but the local player ignore tile selections entirely, so
            // their buildings never open from here.
            bool isTileEnemy = associatedModel.owner != matchPlayers.localPlayer;

            if (isTileEnemy)
            {
                return;
            }

            if (associatedModel.currentTile == tile)
            {
                Open();
            }
            else
            {
                BuildingModel model = associatedModel as BuildingModel;
                // Compares by id the building whose unit is being deployed against this building's
                // unit.
                if(unitActionSystemController.unitManager.tempDeployUnitBuilding != null && unitActionSystemController.unitManager.tempDeployUnitBuilding.id == model.associatedUnitBuilding.id)
                {
                    StartCoroutine(WaitThenCloseIfUnitGone());
                }
                else
                {
                    Close();
                }     
            }
        }

        private IEnumerator WaitThenCloseIfUnitGone()
        {
            yield return new WaitForSeconds(DELAY_BEFORE_CLOSING_AFTER_UNIT_CREATION);
            if(unitActionSystemController.unitManager.tempDeployUnitBuilding == null)
            {
                Close();
            }
        }

        public void Open()
        {
            if (!isOpen)
            {
                view.SetOpenAnimationState(true, false);
                isOpen = true;
            }
        }

        public void Close()
        {
            if (isOpen)
            {
                view.SetOpenAnimationState(false, false);
                isOpen = false;
            }
        }
    }
}
