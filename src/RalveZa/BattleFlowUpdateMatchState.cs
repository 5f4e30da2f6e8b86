/*
 * Requests an update of the current match with input for the match input group disabled. On
 * success, input is re-enabled and the machine moves to the blackboard's stateAfterMatchUpdate. On
 * failure, the locally stored match decides the path. A missing match exits. A PVP match goes to
 * resync, either directly on invalid_update_sequence or after refetching the match from the
 * server. Any other type shows an error and exits.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class BattleFlowUpdateMatchState : State<BattleFlowBlackboard>
    {
        [Inject] public IMessageService messageService { get; set; }
        [Inject] public ExitMatchSignal exitMatchSignal { get; set; }
        [Inject] public IInputService inputService { get; set; }
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public IMatchService matchService { get; set; }


        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowUpdateMatchState::OnEnter", GameLoggerLevel.BATTLE_FLOW);
            base.OnEnter(transitionData);
            inputService.SetInputState(false, InputStateFlags.Generic, "MATCH_INPUT_GROUP");
            currentMatchService.UpdateCurrentMatch(OnUpdateSuccess, OnUpdateFailed);
        }

        private void OnUpdateFailed(string errorCode)
        {
            // A null lookup here is taken to mean the match no longer exists, and the match is
            // exited without an error dialog.
            MatchVO matchInDB = matchService.GetMatchById(currentMatchService.currentMatch.id, false);
            if(matchInDB == null)
            {
                Logger.Info(errorCode);
                exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.CurrentMatchDeleted, null, null)); // if match isn't on the server that means we have likely already sent a match end update
            }
            else if (currentMatchService.IsPVPMatch())
            {
                if(errorCode == "invalid_update_sequence")
                {
                    // Passing null is harmless because OnReceivedMatches never reads its list.
                    OnReceivedMatches(null);
                }
                else
                {
                    List<string> matchIds = new List<string>() { currentMatchService.currentMatch.id };
                    // Success or failure of the refetch chooses between resync and exit; the
                    // returned matches themselves are not used.
                    matchService.RetrieveMatchesWithMatchIds(matchIds, OnReceivedMatches, OnFailedToReceiveMatches);
                }
            }
            else
            {
                OnFailedToReceiveMatches(errorCode);
            }
            
        }

        private void OnReceivedMatches(List<MatchVO> matches)
        {
            stateMachine.ChangeState<BattleFlowResyncState>();
        }

        /// <summary>
        /// Input stays disabled on this path, since the match is exited instead of resumed.
        /// </summary>
        private void OnFailedToReceiveMatches(string errorMessage)
        {
            Logger.Error("Update FAILED: " + errorMessage);
            messageService.ShowError(errorMessage, true);
            exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.MatchUpdateError, null, null));
        }

        private void OnUpdateSuccess(MatchVO match)
        {

            inputService.SetInputState(true, InputStateFlags.Generic, "MATCH_INPUT_GROUP");

            ExitState();
        }

        private void ExitState()
        {
            // The next state is whatever the caller stored on the blackboard before entering this
            // state.
            stateMachine.ChangeState(data.stateAfterMatchUpdate);
        }
    }
}
