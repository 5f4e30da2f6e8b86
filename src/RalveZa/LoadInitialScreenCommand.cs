/*
 * Chooses the first screen shown after startup. The skipLoadInToMatch flag goes straight to the
 * home screen. A logged-out user takes the login branch. Otherwise the first-time-user flow is
 * entered when the player has no "ftue_complete" items. If it is not, the first existing PVP match
 * is reloaded, or the home screen is shown when there is none. Most branches dispatch an app-load
 * analytics state naming the screen chosen. The command is not retained, so it finishes when
 * Execute returns.
 */
using strange.extensions.command.impl;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    public class LoadInitialScreenCommand : Command
    {
        [Inject] public IUserModel userModel { get; set; }
        [Inject] public IMatchService matchService { get; set; }
        [Inject] public ICurrentMatchService currentMatchService { get; set; }

        [Inject] public INavigationService navigationService { get; set; }
        [Inject] public ShowHomeSignal goToHQMenuSignal { get; set; }

        [Inject] public SendAppLoadAnalyticsSignal sendAppLoadAnalyticsSignal { get; set; }
        [Inject] public IInputService inputService { get; set; }
        [Inject] public IInventoryService inventoryService { get; set; }
        [Inject] public ICampaignService campaignService { get; set; }

        public override void Execute()
        {
            Logger.Log("LoadInitialScreenCommand", GameLoggerLevel.COMMANDS);

            // This flag is checked first, so it overrides both the login check and the
            // first-time-user check.
            if (GameProperties.skipLoadInToMatch)
            {
                LoadMainScreen();
            }
            else if (ShouldLogin())
            {
                WaitOnLogin();
            }
            else
            {
                if (ShouldLoadFtue()) { LoadFtueScene(); }
                else
                {
                    matchService.ValidateExistingMatches();
                    // FirstOrDefault returns null when there is no PVP match, and that case falls
                    // through to the home screen.
                    MatchVO matchToReload = matchService.GetMatchesByType(MatchType.PVP).FirstOrDefault();

                    if (matchToReload != null)
                    {
                        currentMatchService.LoadCurrentMatch(matchToReload, true);
                        sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.INITIAL_MATCH_TO_LOAD));
                    }
                    else { LoadMainScreen(); }
                }
            }
        }

        private bool ShouldLogin()
        {
            return !userModel.loggedIn;
        }

        private void WaitOnLogin()
        {
        }

        /// <summary>
        /// skipFtue takes precedence over forceFtue. When neither is set, the flow is needed only
        /// if the inventory holds no item tagged "ftue_complete".
        /// </summary>
        private bool ShouldLoadFtue()
        {
            if (GameProperties.skipFtue) { return false; }
            if (GameProperties.forceFtue) { return true; }

            List<ItemVO> ftueKeycards = inventoryService.GetItemsByTagId(new[] { "ftue_complete" });
            return ftueKeycards.Count == 0;
        }

        private void LoadFtueScene()
        {
            // The Ftue input state is set before any navigation happens, on both branches below.
            inputService.SetInputState(true, InputStateFlags.Ftue);

            // With skipFtueIntro set, the next tutorial mission is started directly, falling back
            // to the HEADQUARTERS view when none starts. Otherwise the same home signal used by
            // LoadMainScreen is dispatched. The FTUE analytics state is sent in both cases.
            if (GameProperties.skipFtueIntro)
            {
                if (!LoadingMission())
                {
                    navigationService.PopToMainAndPushView(ViewId.HEADQUARTERS);
                }
            }
            else { goToHQMenuSignal.Dispatch(); }

            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.INITIAL_SCREEN_FTUE));
        }

        private bool LoadingMission()
        {
            // Returns false without creating a match when tutorials are skipped or the keycard
            // already exists. The caller then pushes HEADQUARTERS.
            if (GameProperties.skipTutorials || inventoryService.KeycardExists("ftue_complete")) { return false; }

            string missionId = campaignService.NextFtueMissionId();
            // A null or empty id from the campaign service means there is no tutorial mission left
            // to start.
            if (!string.IsNullOrEmpty(missionId))
            {
                matchService.CreateMissionMatch(missionId, true);
                sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.INITIAL_FTUE_LOAD_MISSION));
                return true;
            }

            return false;
        }

        private void LoadMission()
        {
            if (!string.IsNullOrEmpty(GameProperties.forceLoadMission))
            {
                matchService.CreateMissionMatch(GameProperties.forceLoadMission, false);
                sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.INITIAL_FTUE_LOAD_MISSION));
            }
            else { LoadMainScreen(); }
        }

        /// <summary>
        /// Shared by the skip-flag branch and the no-match branch. It shows the home screen and
        /// reports INITIAL_SCREEN_HQ.
        /// </summary>
        private void LoadMainScreen()
        {
            goToHQMenuSignal.Dispatch();
            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.INITIAL_SCREEN_HQ));
        }
    }
}
