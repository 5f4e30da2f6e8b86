/*
 * Acknowledges a finished match with the match service at most once per match id for the life of
 * the process, using a static list shared by every command instance. On success, if the match is
 * still the current one, it either records objective completion, hides the brick and opens the
 * results screen with the balance and inventory updates, or exits the match when player setup
 * never finished. On failure the id is forgotten and the match is deleted on the server. The
 * command stays retained from the request until either callback.
 */
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace RalveZa
{
    public class AcknowledgeMatchCommand : Command
    {
        [Inject]
        public string paramMatchId { get; set; }
        [Inject]
        public IMatchService matchService { get; set; }
        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }
        [Inject]
        public IMessageService messageService { get; set; }
        [Inject]
        public HudSetBrickExitAnimation hudSetBrickExitAnimation { get; set; }
        [Inject]
        public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }
        [Inject]
        public ShowResultsScreenSignal showResultsScreenSignal { get; set; }
        [Inject]
        public ExitMatchSignal exitMatchSignal { get; set; }
        [Inject]
        public IObjectivesService objectivesServices { get; set; }
        [Inject]
        public IUserModel userModel { get; set; }

        // we track the list of matchIds that we've been asked to acknowledge so we don't acknowledge the same match more than once
        // which may end up double granting balance updates without any protection
        private static List<string> acknowledgeMatchs = new List<string>();

        public override void Execute()
        {
            // The static list outlives each command, so a second dispatch with the same id returns
            // here before Retain and that command ends at once; ids leave the list only in
            // OnUpdateFailed.
            if (acknowledgeMatchs.Contains(paramMatchId))
                return;

            Retain();

            // The id is recorded before the request is sent, so a duplicate dispatched while the
            // first request is still pending is also rejected.
            acknowledgeMatchs.Add(paramMatchId);

            matchService.AcknowledgeMatch(
                paramMatchId,
                OnMatchUpdateSuccess,
                OnUpdateFailed);
        }

        private void OnMatchUpdateSuccess(MatchVO match, List<ItemVO> balanceUpdate, List<ItemVO> inventoryItems, List<ItemVO> updatedInventoryItems)
        {
            // A response for a match other than the current one, or one arriving after the current
            // match was cleared, changes no UI but still releases the command.
            if (currentMatchService.currentMatch != null && currentMatchService.currentMatch.id == match.match_id)
            {
                if (match.playerSetupDone)
                {
                    objectivesServices.HandleMatchCompletion(currentMatchService.currentMatch);

                    var wasWinner = match.winner_id == userModel.id;
                    var animId = wasWinner ? BrickAnimID.SPIN : BrickAnimID.BANG_UP;

                    brickSetVisibilitySignal.Dispatch(false);
                    showResultsScreenSignal.Dispatch(new ResultsScreenParams(currentMatchService.currentMatch, balanceUpdate, inventoryItems, match.winner_id, match.state));
                }
                else
                {
                    // Setup never finished, so there is no result to show; the match is left with
                    // reason CancelMatchMaker and no further data.
                    exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.CancelMatchMaker, null, null));
                }
            }
            Release();
        }

        private void OnUpdateFailed(string errorMessage)
        {
            // Removing the id lets a later command try acknowledging the same match again.
            acknowledgeMatchs.Remove(paramMatchId);

            // Release below does not wait for this delete; its success is ignored and a failure is
            // only logged as a warning.
            matchService.DeleteMatch(paramMatchId, (MatchVO match) =>
            {
                // do nothing on match deletion success
            },
            (string str) =>
            {
                Logger.Warn(str);
            });

            Release();
        }
    }
}
