/*
 * Hands control to the player controller for one turn. It clears the game-over flag, subscribes to
 * model command completion, replay-again and restart signals, and switches to
 * BattleFlowResyncState if a resync is already running. A completed EndTurn or GameOver command
 * moves the flow to BattleFlowPlayerTurnEndedState, unless the playback controller reports a skip
 * query. OnExit stops the controller and removes all three listeners.
 */
namespace RalveZa
{
    public class BattleFlowPlayerTurnState : State<BattleFlowBlackboard>
    {
        [Inject] public IPlayerControllerService playerControllerService { get; set; }
        [Inject] public ModelCommandCompleteSignal commandExecuted { get; set; }
        [Inject] public PlayReplayAgainSignal playReplayAgainSignal { get; set; }
        [Inject] public RestartTurnSignal restartTurnSignal { get; set; }
        [Inject] public IPlaybackController playbackController { get; set; }
        [Inject] public IBattleNetworkMessageService battleNetworkMessageService { get; set; }

        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowPlayerTurnState::OnEnter", GameLoggerLevel.BATTLE_FLOW);
            base.OnEnter(transitionData);

            data.isGameOver = false;

            // Listeners are added before the resync check, so even the early-return path depends
            // on OnExit to remove them.
            commandExecuted.AddListener(OnCommandExecuted);
            playReplayAgainSignal.AddListener(OnPlayReplayAgain);
            restartTurnSignal.AddListener(OnRestartTurn);
            if (battleNetworkMessageService.isResyncInProgress() == true)
            {
                stateMachine.ChangeState<BattleFlowResyncState>();
                return;
            }
            else
            {
                // Start turn controller
                playerControllerService.StartPlayerController(data);
            }
        }

        public override void OnExit(StateTransitionData transitionData)
        {
            // StopPlayerController is also called on the resync path, where the controller was
            // never started.
            playerControllerService.StopPlayerController();

            commandExecuted.RemoveListener(OnCommandExecuted);
            playReplayAgainSignal.RemoveListener(OnPlayReplayAgain);
            restartTurnSignal.RemoveListener(OnRestartTurn);

            base.OnExit(transitionData);
        }

        private void OnPlayReplayAgain()
        {
            // Drops any stored match snapshot before returning to BattleFlowInitMatchState to play
            // the match again.
            data.matchStateVo = null;
            stateMachine.ChangeState<BattleFlowInitMatchState>();
        }

        private void OnCommandExecuted(IPlayerCommand playerCommand, IPlayerCommandResult result)
        {
            // While a skip is queried, every command, end-turn and game-over included, is only
            // logged, so the turn cannot end from it.
            if (!playbackController.isSkipQueried)
            {
                if (playerCommand is EndTurnPlayerCommand == true)
                {
                    stateMachine.ChangeState<BattleFlowPlayerTurnEndedState>();
                }
                else if (playerCommand is GameOverPlayerCommand == true)
                {
                    data.isGameOver = true;
                    stateMachine.ChangeState<BattleFlowPlayerTurnEndedState>();
                }
            }
            else
            {
                // The ignored command is not queued, so it has no effect after the skip query
                // clears.
                Logger.Warn("Ignoring " + playerCommand + " because skip is queried.");
            }
        }

        private void OnRestartTurn()
        {
            Logger.Error("Turn restart is no longer supported!");
        }
    }
}
