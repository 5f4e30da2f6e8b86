/*
 * Dispatches UpdateBalanceFromServerSignal when an UPDATE operation is applied to a PvP match
 * whose server state is completed by victory or by surrender; every other operation type, match
 * type or state does nothing.
 */
namespace RalveZa
{
    using strange.extensions.command.impl;

    public class MatchOperationCommand : Command
    {
        [Inject]
        public OperationType operationType { get; set; }

        [Inject]
        public MatchVO matchVO { get; set; }

        [Inject]
        public IMatchService matchService { get; set; }

        [Inject]
        public UpdateBalanceFromServerSignal updateBalanceFromServerSignal { get; set; }

        public override void Execute()
        {
            // Both the operation type and the match type must match before the state is looked at,
            // so a PvE or CPU match never triggers a balance refresh here.
            if (operationType == OperationType.UPDATE && matchVO.match_type == MatchType.PVP.id)
            {
                if (matchVO.state == MatchServerState.COMPLETED_VICTORY.id || matchVO.state == MatchServerState.COMPLETED_SURRENDER.id)
                {
                    updateBalanceFromServerSignal.Dispatch();
                }
            }
        }
    }
}
