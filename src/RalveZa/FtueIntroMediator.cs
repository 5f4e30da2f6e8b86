/*
 * Wires the intro's start button to create a mission match for the campaign's next tutorial
 * mission.
 */
namespace RalveZa
{
    /// <summary>
    /// Starts the next tutorial mission, as the end of a tutorial match does (ExitMatchCommand).
    /// </summary>
    public class FtueIntroMediator : ListenerMediator
    {
        [Inject]
        public FtueIntroView view { get; set; }

        [Inject]
        public ICampaignService campaignService { get; set; }

        [Inject]
        public IMatchService matchService { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener<BasicButtonView>(view.startButton.onClickedSignal, OnStartClicked);
        }

        private void OnStartClicked(BasicButtonView button)
        {
            string ftueMissionId = campaignService.NextFtueMissionId();
            // Null or empty means no tutorial mission remains, so the click only logs a warning
            // and creates no match.
            if (string.IsNullOrEmpty(ftueMissionId))
            {
                Logger.Warn("No tutorial mission is left to start");
                return;
            }
            matchService.CreateMissionMatch(ftueMissionId, false);
        }
    }
}
