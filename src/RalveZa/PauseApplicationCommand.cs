/*
 * Handles the app pausing or resuming, chosen by the injected paramPaused flag. On pause it sends
 * an app_background analytics event, records the current screen size and caps the frame rate at
 * 30. On resume it sends app_foreground, reapplies the battery-save setting one frame later,
 * connects Tenjin, activates the Facebook app (initializing the SDK first if needed) and refreshes
 * quests for a logged-in user. Outside a match, a screen-size change since the pause starts a
 * coroutine that re-anchors the top view. The recorded size is kept in static fields, so a value
 * stored by a pause command is still there for a later resume command.
 */
namespace RalveZa
{
    using System.Collections;
    using UnityEngine;
    using strange.extensions.command.impl;

    public class PauseApplicationCommand : Command
    {
        [Inject]
        public bool paramPaused { get; set; }

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public IMatchService matchService { get; set; }

        [Inject]
        public IQuestService questService { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public AcknowledgeMatchSignal acknowledgeMatchSignal { get; set; }

        [Inject]
        public IOperationExecutor operationExecutor { get; set; }

        [Inject]
        public ForceResyncSignal forceResyncSignal { get; set; }

        [Inject]
        public ExitMatchSignal exitMatchSignal { get; set; } 

        [Inject]
        public IMessageService messageService { get; set; }

        [Inject]
        public IGraphicsOptionsService graphicsOptionsService { get; set; } 

        [Inject]
        public IAnalyticsService analyticsService { get; set; }

        /// <summary>
        /// Screen size saved at the last pause. The fields are static, so they outlive any one
        /// command instance; they stay 0 until the first pause.
        /// </summary>
        private static int onPausedScreenWidth;
        private static int onPausedScreenHeight;

        public override void Execute()
        {
            if (!paramPaused)
            {
                ResumeGame();
            }
            else
            {
                PauseGame();
            }
        }

        private void ResumeGame()
        {
            // The coroutine runs through the operation executor, not inline, so its one-frame wait
            // can pass before the graphics options service is called.
            operationExecutor.Execute(ResetFramerate());

            GenericDataAnalyticsRecord.CreateAndSend("app_foreground", new System.Collections.Generic.Dictionary<string, object>(), EAnalyticsRecordFilter.Turbo, true, AnalyticsMessageTypeFilter.LoadEvents);

            Tenjin tenjin = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
            tenjin.Connect();

            // If the SDK is already initialized the app is activated at once; otherwise activation
            // is deferred to the Init callback, so ActivateApp does not run before the SDK is
            // ready.
            if (Facebook.Unity.FB.IsInitialized)
            {
                Facebook.Unity.FB.ActivateApp();
            }
            else
            {
                //Handle FB.Init
                Facebook.Unity.FB.Init(delegate() {
                    Facebook.Unity.FB.ActivateApp();
                });
            }

            // Quests are refreshed only for a logged-in user; a logged-out resume skips this step.
            if (userModel.loggedIn)
            {
                Logger.Log("Resume game, retrieving matches and quests", GameLoggerLevel.AUTHENTICATION);

                questService.UpdateQuests(true);
            }
            //resyncs screen when on android
            if (currentMatchService.currentMatch == null)
            {
                // Compares against the size saved in PauseGame. If the app was never paused in
                // this process the saved values are 0, so any real screen size counts as changed.
                if (onPausedScreenWidth != Screen.width ||
                    onPausedScreenHeight != Screen.height)
                {
                    operationExecutor.Execute(AndroidUpdateAnchors());
                }
            }
        }

        IEnumerator ResetFramerate()
        {
            yield return null; //wait for service initialization, since graphics options service inits after this happens apparently

            // Reapplies the battery-save preference stored in player prefs through the graphics
            // options service.
            graphicsOptionsService.SetBatterySave(PlayerPrefsInt.IsSetAndActive(PlayerPrefsInt.GFX_BATTERY_SAVE.key), false);
        }

        private IEnumerator AndroidUpdateAnchors()
        {
            // Stops silently when there is no navigation service or no top view with a game
            // object, so a resume with no UI on screen does nothing.
            if(navigationService == null)
            {
                yield break;
            }
            UIViewControllerMetaData metaData = navigationService.GetTopViewMeta();
            if (metaData == null || metaData.view == null || metaData.view.gameObject == null)
            {
                yield break;
            }
            // Anchors are updated every frame while the screen size still differs from the last
            // recorded size, and once more after it settles.
            while (onPausedScreenWidth != Screen.width ||
                   onPausedScreenHeight != Screen.height)
            {
                // Trace: paused at 1920x1080 and resumed at 1080x1920, the first pass re-anchors
                // and stores 1080x1920; if the size is unchanged on the next frame, the loop ends
                // and the final update below runs.
                GUIUtils.UpdateAnchorsInAllChildren(metaData.view.gameObject);
                onPausedScreenWidth = Screen.width;
                onPausedScreenHeight = Screen.height;
                yield return null;
            }
            GUIUtils.UpdateAnchorsInAllChildren(metaData.view.gameObject);
        }

        private void PauseGame()
        {
            GenericDataAnalyticsRecord.CreateAndSend("app_background", new System.Collections.Generic.Dictionary<string, object>(), EAnalyticsRecordFilter.Turbo, true, AnalyticsMessageTypeFilter.LoadEvents);

            // Saved so that ResumeGame and AndroidUpdateAnchors can tell whether the screen size
            // changed while the app was in the background.
            onPausedScreenWidth = Screen.width;
            onPausedScreenHeight = Screen.height;

            Application.targetFrameRate = 30;
            Logger.Log("Pausing game and setting target framerate: 30", GameLoggerLevel.LOADING);
        }
        
        /// <summary>
        /// If a match is current, logs it as deleted, asks the game to exit it with reason
        /// CurrentMatchDeleted, then deletes it through the match service, ignoring success and
        /// logging any error. The id is read before the exit signal, so the delete call does not
        /// depend on currentMatch afterwards.
        /// </summary>
        private void HandleCurrentMatchDeleted()
        {

            if(currentMatchService.currentMatch != null)
            {
                string matchId = currentMatchService.currentMatch.id;
                string message = "Match don't exist: " + matchId;
                Logger.Info(message);
                exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.CurrentMatchDeleted));

                matchService.DeleteMatch(matchId, delegate(MatchVO matchDeleted) { }, Logger.Error);
            }
        }
    }
}
