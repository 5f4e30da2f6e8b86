namespace RalveZa
{
    /// <summary>
    /// Asks the server for resync data if none is cached, otherwise rebuilds local state from it.
    /// </summary>
    public class BattleFlowResyncState : State<BattleFlowBlackboard>
    {
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public IBattleNetworkMessageService battleNetworkMessageService { get; set; }
        [Inject] public IPlayerCommandService playerCommandService { get; set; }
        [Inject] public IMatchTrackEventService matchTrackEventService { get; set; }

        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowResyncState::OnEnter", GameLoggerLevel.BATTLE_FLOW);
            base.OnEnter(transitionData);

            // server should come back to us with all the matchData needed to resync
            ResyncMatchData resyncMatchData = battleNetworkMessageService.GetResyncMatchData();
            if (resyncMatchData == null)
            {
                // The reply is expected to come back through DoResync; this state takes no further
                // action.
                battleNetworkMessageService.SendReSyncRequest();
            }
            else
            {
                DoResync(resyncMatchData);
            }
        }

        public void DoResync(ResyncMatchData resyncMatchData)
        {
            // battle network service should handle parsing bne resync event & call this method
            // set playerCommandService command counter to the latest server command counter
            playerCommandService.commandCounter = resyncMatchData.commandCount;

            // skip the StartTurn modelCommand on this setup
            data.skipStartTurnCommand = true;
            // The deserialized state replaces local state; its winnerId decides isGameOver below.
            data.matchStateVo = MatchStateVO.DeserializeState(resyncMatchData.matchState);

            // we don't need to animate playerSetup in the resync case
            data.showMatchStartAnimations = !currentMatchService.currentMatch.vo.playerSetupDone;
            data.isGameOver = !string.IsNullOrEmpty(data.matchStateVo.winnerId);

            // add the resync trackEvents to the data.matchStateVo trackEvents
            matchTrackEventService.SetTrackEventsForPlayer(resyncMatchData.trackEvents, null);

            // Cleared before the state change so re-entering this state sends a fresh request
            // instead of reusing old data.
            battleNetworkMessageService.ClearResyncMatchData();
            if (currentMatchService.currentMatch.vo.playerSetupDone)
            {
                stateMachine.ChangeState<BattleFlowInitSceneState>();
            }
            else
            {
                stateMachine.ChangeState<BattleFlowPlayerSetupState>();
            }
        }
    }
}
