/*
 * Drives a match phase whose only exit here is a game-over command. On entry it recalculates unit
 * ranges for each player state against the current grid, hides the loading screen, and starts
 * listening for completed visual commands. A GameOverPlayerCommand sets the game-over flag and
 * moves to BattleFlowGameOverState. OnExit removes the listener, so it stops reacting once the
 * state is left.
 */
namespace RalveZa
{
    public class BattleFlowPlaybackState : State<BattleFlowBlackboard>
    {
        [Inject] public HideLoadingScreenSignal hideLoadingScreenSignal { get; set; }
        [Inject] public UpdateAllUnitRangesSignal updateAllUnitRangesSignal { get; set; }
        [Inject] public VisualCommandCompleteSignal commandExecuted { get; set; }

        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowPlaybackState::OnEnter", GameLoggerLevel.BATTLE_FLOW);
            base.OnEnter(transitionData);

            // Calc unit ranges
            MatchModel match = data.currentMatch;
            foreach (PlayerStateModel playerState in match.state.playerStates)
            {
                // One dispatch per player state, all against the same map grid.
                updateAllUnitRangesSignal.Dispatch(playerState, data.currentMatch.map.grid);
            }
            hideLoadingScreenSignal.Dispatch();
            
            commandExecuted.AddListener(OnCommandExecuted);
        }

        public override void OnExit(StateTransitionData transitionData)
        {
            base.OnExit(transitionData);
            commandExecuted.RemoveListener(OnCommandExecuted);
        }

        private void OnCommandExecuted(IPlayerCommand playerCommand)
        {
            // Any other command type is ignored in this state.
            if (playerCommand is GameOverPlayerCommand == true)
            {
                data.isGameOver = true;
                stateMachine.ChangeState<BattleFlowGameOverState>();
            }
        }
    }
}
