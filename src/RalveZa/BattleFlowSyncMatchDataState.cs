namespace RalveZa
{
    /// <summary>
    /// Re-fetches match data with input blocked, then returns to data.stateAfterMatchUpdate.
    /// </summary>
    public class BattleFlowSyncMatchDataState : State<BattleFlowBlackboard>
    {
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public ExitMatchSignal exitMatchSignal { get; set; }
        [Inject] public IInputService inputService { get; set; }
        [Inject] public IMessageService messageService { get; set; }

        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowSyncMatchDataState::OnEnter", GameLoggerLevel.BATTLE_FLOW);
            base.OnEnter(transitionData);

            // Input stays off on failure because the match is exited rather than continued.
            inputService.SetInputState(false, InputStateFlags.Generic, "MATCH_INPUT_GROUP");

            currentMatchService.ReSyncMatchData(OnUpdateSuccess, OnUpdateFailed);
        }

        private void OnUpdateFailed(string errorMessage)
        {
            Logger.Error("Update FAILED: " + errorMessage);
            messageService.ShowError(errorMessage, () =>
            {
                // we are not sure when the update failed happened so we cant assume the turn state
                // PVP matches that fail to update have the potential to be deleted and cause errors
                // so we gotta exit the match
                exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.MatchUpdateError, null, null));
            });
        }

        private void OnUpdateSuccess(MatchModel newMatch)
        {
            inputService.SetInputState(true, InputStateFlags.Generic, "MATCH_INPUT_GROUP");
            ExitState();
        }

        private void ExitState()
        {
            stateMachine.ChangeState(data.stateAfterMatchUpdate);
        }
    }
}
