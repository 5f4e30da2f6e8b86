/*
 * Runs the post-login setup synchronously. It removes the static boot canvas, rebuilds the
 * inventory cache from the login response, records the server time, and then starts the dependent
 * services and signals in a fixed order. It finishes by sending the POST_LOGIN_COMMAND_COMPLETE
 * analytics event. Nothing is retained, so the command ends when Execute returns, and any
 * asynchronous work started by these calls finishes on its own.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;


namespace RalveZa
{
    public class PostLoginCommand : Command
    {
        [Inject]
        public LoginResponseVO loginResponseVO { get; set; }

        /* SIGNALS */
        [Inject]
        public SendRecoveredCrashInfoSignal sendRecoveredCrashInfoSignal { get; set; }
        [Inject]
        public SendInstallInfoSignal sendInstallInfoSignal { get; set; }

        /* SERVICE */
        [Inject]
        public IInventoryService inventoryService { get; set; }
        [Inject]
        public IQuestService questService { get; set; }
        [Inject]
        public IPlayerColorService playerColorService { get; set; }
        [Inject]
        public IMessagePortalService messagePortalService { get; set; }
        [Inject]
        public IArmyLineSaveManager armyLineSaveManager { get; set; }
        [Inject]
        public InitIAPSignal initIAPSignal { get; set; }
        [Inject]
        public GrantUnlockAcknowledgementItemSignal grantUnlockAcknowledgementItemSignal { get; set; }
        [Inject]
        public SaveUserNameItemSignal saveUserNameItemSignal { get; set; }
        [Inject]
        public IProductCatalogDataProvider productCatalogData { get; set; }
        [Inject]
        public IServerTimeService serverTimeService { get; set; }
        [Inject]
        public ILeaderboardService leaderboardService { get; set; }
        [Inject]
        public IXPService xpService { get; set; }
        [Inject]
        public IMatchmakerService matchmakerService { get; set; }
        [Inject]
        public INavigationService navigationService { get; set; }
        [Inject]
        public IGraphicsOptionsService graphicsOptionsService { get; set; }
        [Inject]
        public IDeckCollectionService deckCollectionService { get; set; }
        [Inject]
        public IRewardsService rewardService { get; set; }
        [Inject]
        public IPuzzleService puzzleService { get; set; }
        [Inject]
        public IPlayerProfileService playerProfileService { get; set; }
        [Inject]
        public SendAppLoadAnalyticsSignal sendAppLoadAnalyticsSignal { get; set; }

        /* DATA PROVIDERS */
        [Inject] public IReactiveItemInventoryDataProvider<List<EventVO>> eventsData { get; set; }

        public override void Execute()
        {
            // The boot canvas is looked up by the UIContext tag and destroyed only if present, so
            // this step does nothing when it is already gone.
            var staticBootCanvas = GameObject.FindGameObjectWithTag("UIContext");
            if (staticBootCanvas != null)
            {
                GameObject.Destroy(staticBootCanvas);
            }

            // ReInit comes first, so afterwards the cache holds only the items delivered with this
            // login, before any service or signal below runs.
            inventoryService.ReInit();
            inventoryService.AddItemsToCache(loginResponseVO.items);

            sendRecoveredCrashInfoSignal.Dispatch();

            // The server time from the login response is set before any of the services below are
            // initialized.
            serverTimeService.SetServerTime(loginResponseVO.server_time);

            //init services
            armyLineSaveManager.Init();
            initIAPSignal.Dispatch();
            saveUserNameItemSignal.Dispatch();
            // Dispatched only after the login items are in the cache, so handlers that look for
            // existing items in the cache see them.
            grantUnlockAcknowledgementItemSignal.Dispatch();
            questService.Init();
            leaderboardService.Init();
            playerColorService.Init();
            messagePortalService.Init();
            xpService.Init();
            graphicsOptionsService.ApplyCurrentlySavedSettings();
            deckCollectionService.Init();

            matchmakerService.RetrieveMatchmakerQueues();
            playerProfileService.Init();
            puzzleService.Init();

            rewardService.RetrieveAchievements();
            rewardService.InitProgressionData();
            rewardService.CacheKnownProducts();
            eventsData.RequestItems(false);

            // Sent last, after every call above has been started, though not necessarily finished.
            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.POST_LOGIN_COMMAND_COMPLETE));
        }
    }
}
