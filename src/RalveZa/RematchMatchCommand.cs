/*
 * Starts a rematch of the match with the injected id, handled by match type. An unknown id returns
 * before the command is retained. PvP dispatches an exit signal with reason RematchPvP, and PvE
 * asks the match service to create a mission match; both release at once. CPU creates a CPU match
 * from the mission data for the same template and stays retained until OnMatchCreated or OnError
 * releases it.
 */
namespace RalveZa
{
    using strange.extensions.command.impl;

    public class RematchMatchCommand : Command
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
        public ExitMatchSignal exitMatchSignal { get; set; }

       
        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public IMissionDataProvider missionData { get; set; }

        public override void Execute()
        {
            // A null result means the match is not known, and the command ends without being
            // retained.
            MatchVO matchVO = matchService.GetMatchById(paramMatchId, true);
            if (matchVO == null)
            {
                return;
            }

            Retain();

            if (MatchType.PVP.id == matchVO.match_type)
            {
                exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.RematchPvP));
                Release();
            }
            else if (MatchType.PVE.id == matchVO.match_type)
            {
                // The match service loads the created match or shows the error itself, so the command
                // is released at once.
                matchService.CreateMissionMatch(matchVO.match_template_id, false);
                Release();
            }
            else if (MatchType.CPU.id == matchVO.match_type)
            {
                // The mission data is indexed by the old match's template id, so the new CPU match
                // uses the same mission; the command stays retained until one of the two callbacks
                // runs.
                matchService.CreateCpuMatch(missionData[matchVO.match_template_id], OnMatchCreated, OnError);
            }
        }

        private void OnMatchCreated(MatchVO matchVO)
        {
            messageService.HideMessage();

            // When a match is already loaded, the new match goes with the exit signal instead of
            // being loaded here; only when no match is current is it loaded directly.
            if (currentMatchService.currentMatch != null)
            {
                exitMatchSignal.Dispatch(new ExitMatchSignalParams(matchVO));
            }
            else
            {
                currentMatchService.LoadCurrentMatch(matchVO, false);
            }

            Release();
        }

        private void OnError(string errorMessage)
        {
            messageService.HideMessage();
            messageService.ShowError(errorMessage, true);

            // The current match is exited only if one is loaded; the error message is shown in
            // either case.
            if (currentMatchService.currentMatch != null)
            {
                exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.MatchCreationError));
            }

            Release();
        }
    }
}
