using UnityEngine;

namespace RalveZa
{
    public class SetupEntitiesSignal : strange.extensions.signal.impl.Signal { }

    public class SetupEntitiesCommand : MonoBehaviourCommand
    {
        [Inject] public IGameObjectService<BuildingModel> buildingService { get; set; }
        [Inject] public IMatchPlayers matchPlayers { get; set; }
        [Inject] public IGameObjectService<UnitModel> unitViewService { get; set; }
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public IPlayerColorService playerColorService { get; set; }

        public SetupEntitiesCommand()
        {
        }

        public override void Execute()
        {
            MatchModel match = currentMatchService.currentMatch;

            foreach (PlayerStateModel playerState in match.state.playerStates)
            {
                foreach (UnitModel unitModel in playerState.GetAliveUnits())
                {
                    // Units without a tile or without a view are skipped.
                    if (unitModel.currentTile == null)
                        continue;

                    GameObject unitView = unitViewService.GetGameObject(unitModel, false);
                    if (unitView == null)
                        continue;

                    UnitMediator unitMediator = unitView.GetComponent<UnitMediator>();

                    // Compares the local player with the current player by reference, not by id.
                    if (matchPlayers.localPlayer == matchPlayers.currentPlayer)
                    {
                        //HACK: Because the computer player and local player can both be the same player
                        //make sure that when you start a new local turn, that the units defer to the STARTS_TURN event result,
                        //which supports setting units to auto-exhaust splodes and other effects.
                        //otherwise, we will get post-turn artifacts, for example missions.

                        //if local player is now active:
                        //don't move the unit back to idle yet if its exhausted, it will just be locked in wait
                        if (unitModel.isExhausted())
                        {
                            unitMediator.unitStateMachine.ChangeState<UnitFinishedTurnState>();
                        }
                        else
                        {
                            unitMediator.playerTurnStarted.Dispatch();
                        }
                    }
                    else
                    {
                        //if remote player is now active:
                        //only do this if we're not doing it - set all units to waiting for players turn and gray
                        if (!unitMediator.unitStateMachine.currentState.Equals<UnitWaitingTurnStartState>())
                        {
                            unitMediator.unitStateMachine.ChangeState<UnitWaitingTurnStartState>();
                        }
                    }

                    // Units and buildings are always recoloured for their owner, whichever player
                    // is active.
                    Color newColor = playerColorService.GetMatchPlayerColor(match, playerState);
                    playerColorService.SetViewColor(unitView, newColor);
                }

                foreach (BuildingModel buildingModel in playerState.buildings)
                {
                    // Dead buildings are skipped; living ones are assumed to have a view.
                    if (!buildingModel.associatedUnitBuilding.isAlive)
                        continue;
                    GameObject buildingView = buildingService.GetGameObject(buildingModel, false);
                    BuildingMediator buildingMediator = buildingView.GetComponent<BuildingMediator>();

                    // Only the local player's buildings get the turn-started dispatch.
                    if (matchPlayers.localPlayer == playerState)
                    {
                        //Cause building to update itself for new turn
                        buildingMediator.playerTurnStarted.Dispatch();
                    }

                    Color newColor = playerColorService.GetMatchPlayerColor(match, playerState);
                    playerColorService.SetViewColor(buildingView, newColor);
                }
            }
        }
    }
}
