/*
 * Finishes a turn after its visual commands have played out. On entry it announces the ending
 * player's state, clears speech, and ends the match timer. It then defers to playerCommandService,
 * so EndTurn runs only once the current command completes. EndTurn sends the flow to
 * BattleFlowResyncState whenever a resync is in progress and to BattleFlowGameOverState when the
 * game is over. Otherwise it advances the turn counter and the current player, then starts a new
 * turn.
 */
using UnityEngine;

namespace RalveZa
{
    public class BattleFlowPlayerTurnEndedState : State<BattleFlowBlackboard>
    {
        [Inject] public PlayerTurnEndedSignal playerTurnEnded { get; set; }
        [Inject] public PlayerTurnEndedOnEnterSignal playerTurnEndedOnEnter { get; set; }
        [Inject] public IUserModel userModel { get; set; }
        [Inject] public IAudioService audioService { get; set; }
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public IPlayerCommandService playerCommandService { get; set; }
        [Inject] public IBattleNetworkMessageService battleNetworkMessageService { get; set; }
        [Inject] public BrickClearSpeechSignal brickClearSpeechSignal { get; set; }
        [Inject] public BrickMatchTimerEndedSignal brickMatchTimerEndedSignal { get; set; }

        private static AudioInfoVO audioInfo;

        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowPlayerTurnEndedState::OnEnter", GameLoggerLevel.BATTLE_FLOW);
            base.OnEnter(transitionData);

            // necessary for showing prev player actions in replay
            playerTurnEndedOnEnter.Dispatch(data.currentMatch.state.playerStates.currentPlayerState);

            brickClearSpeechSignal.Dispatch(BrickClearSpeechType.Hard);
            brickMatchTimerEndedSignal.Dispatch();
            playerCommandService.CallWhenCurrentCommandCompletes(OnVisualCommandsComplete);
        }

        private void OnVisualCommandsComplete()
        {
            EndTurn();
        }

        private void EndTurn()
        {
            // Checked first, so a resync that began while commands were animating takes priority
            // over both game over and turn advance.
            if (battleNetworkMessageService.isResyncInProgress())
            {
                stateMachine.ChangeState<BattleFlowResyncState>();
                return;
            }

            // Either the blackboard flag or a non-empty winner id on the match model counts as
            // game over.
            if (data.isGameOver == true || !string.IsNullOrEmpty(currentMatchService.currentMatch.winnerId))
            {
                playerTurnEnded.Dispatch(data.currentMatch.state.playerStates.currentPlayerState);

                // When the match state has no winner recorded, the local user is written as winner
                // on both the model and its state before game over.
                if (string.IsNullOrEmpty(data.currentMatch.state.winnerId))
                {
                    data.currentMatch.winnerId = userModel.id; // player always wins on turn end in a PNP match
                    data.currentMatch.state.winnerId = userModel.id; // player always wins on turn end in a PNP match
                }

                stateMachine.ChangeState<BattleFlowGameOverState>();
            }
            else
            {
                // Here the counter and current player advance before the turn-ended dispatch, so
                // listeners get the incoming player's state; the game-over branch above dispatches
                // before any advance and sends the outgoing player's state.
                data.currentMatch.state.currentTurn++;
                data.currentMatch.state.playerStates.NextPlayerState(true);

                if (currentMatchService.IsCPUorPVEMatch() || currentMatchService.IsPNPMatch())
                {
                    playerTurnEnded.Dispatch(data.currentMatch.state.playerStates.currentPlayerState);
                    stateMachine.ChangeState<BattleFlowStartNewTurnState>();
                }
                else if (currentMatchService.IsPVPMatch())
                {
                    // PVP checks for a resync again after the advance; if one is running, the
                    // turn-ended signal is skipped even though the counter has already moved.
                    if (battleNetworkMessageService.isResyncInProgress())
                    {
                        stateMachine.ChangeState<BattleFlowResyncState>();
                    }
                    else
                    {
                        playerTurnEnded.Dispatch(data.currentMatch.state.playerStates.currentPlayerState);
                        stateMachine.ChangeState<BattleFlowStartNewTurnState>();
                    }
                }
                else
                {
                    // An unrecognized match type is only logged; no state change follows, so the
                    // machine stays in this state.
                    Logger.Error("Cannot handle match of type '" + currentMatchService.currentMatch.type.id + "'");
                }
            }
        }
    }
}
