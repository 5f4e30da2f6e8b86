/*
 * Starts a new match against either the CPU or another player, as chosen by the signal parameter,
 * and keeps the command retained until the match service answers. Success hides any open message
 * and loads the returned match as the current match, while failure hides the message and shows the
 * error text.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
    public class CreateMatchCommand : Command
    {

        [Inject]
        public CreateMatchSignalParam signalParam { get; set; }

        /* SERVICES */
        [Inject]
        public IMatchService matchService { get; set; }
        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }
        [Inject]
        public IMessageService messageService { get; set; }

        /* DATA PROVIDER */
        [Inject]
        public IMissionDataProvider missionData { get; set; }

        public override void Execute()
        {
            Retain();

            // The PVP branch reads opponent.turbo_user_id, so a request that is not against the AI
            // needs an opponent set.
            if (signalParam.isOpponentAi)
            {
                matchService.CreateCpuMatch(signalParam.mission, OnMatchCreated, OnError);
            }
            else
            {
                matchService.CreatePVPMatch(signalParam.mission, signalParam.opponent.turbo_user_id, OnMatchCreated, OnError);
            }
        }

        private void OnMatchCreated(MatchVO matchVO)
        {
            messageService.HideMessage();

            currentMatchService.LoadCurrentMatch(matchVO, false);

            Release();
        }

        private void OnError(string errorMessage)
        {
            messageService.HideMessage();
            messageService.ShowError(errorMessage, true);

            Release();
        }
    }
}
