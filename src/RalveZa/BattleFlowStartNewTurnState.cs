
/*
 * Opens each turn. It shows player controls only when the local user owns the current player
 * state, announces that the controller has started, and dispatches the start-turn signal with the
 * confirm and just-loaded flags. Both flags are then cleared, so each applies to one turn only.
 * When the start sequence completes, skipStartTurnCommand is reset and the flow routes to resync
 * if one is running, to turn-ended with game over if a winner exists, or otherwise to the player
 * turn.
 */
namespace RalveZa
{
    public class BattleFlowStartNewTurnState : State<BattleFlowBlackboard>
    {
        [Inject] public StartNewTurnSignal startNewTurnSignal { get; set; }
        [Inject] public StartNewTurnSequenceCompleteSignal startNewTurnSequenceCompleteSignal { get; set; }
        [Inject] public PresentMatchHudSignal presentMatchHudSignal { get; set; }
        [Inject] public SetPlayerControlsVisibilitySignal setPlayerControlsVisibilitySignal { get; set; }
        [Inject] public PlayerControllerStartedSignal playerControllerStartedSignal { get; set; }
        [Inject] public IUserModel userModel { get; set; }
        [Inject] public IBattleNetworkMessageService battleNetworkMessageService { get; set; }

        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowStartNewTurnState::OnEnter", GameLoggerLevel.BATTLE_FLOW);
            base.OnEnter(transitionData);

            startNewTurnSequenceCompleteSignal.AddListener(OnStartNewTurnSequenceComplete);

            var myTurn = userModel.id == data.currentMatch.state.currentPlayerState.id;

            setPlayerControlsVisibilitySignal.Dispatch(myTurn);
            playerControllerStartedSignal.Dispatch(data);

            // After a resync, skipStartTurnCommand is set, so the HUD is presented directly here.
            if (data.skipStartTurnCommand)
            {
                presentMatchHudSignal.Dispatch();
            }

            startNewTurnSignal.Dispatch(new StartNewTurnSignalParams(data.showConfirm, data.matchJustLoaded, data.currentMatch));
            // Safe to clear after the dispatch, because the signal params were built from the
            // values first.
            data.showConfirm = false;
            data.matchJustLoaded = false;
        }

        public override void OnExit(StateTransitionData transitionData)
        {
            // Removing the listener on exit keeps a later sequence-complete signal from changing
            // state after this turn start is over.
            startNewTurnSequenceCompleteSignal.RemoveListener(OnStartNewTurnSequenceComplete);
            base.OnExit(transitionData);
        }

        private void OnStartNewTurnSequenceComplete()
        {
            data.skipStartTurnCommand = false;
            if (battleNetworkMessageService.isResyncInProgress())
            {
                stateMachine.ChangeState<BattleFlowResyncState>();
            }
            else if (data.currentMatch.state.winnerId != null)
            {
                data.isGameOver = true;
                stateMachine.ChangeState<BattleFlowPlayerTurnEndedState>();
            }
            else
            {
                stateMachine.ChangeState<BattleFlowPlayerTurnState>();
            }
        }
    }
}
