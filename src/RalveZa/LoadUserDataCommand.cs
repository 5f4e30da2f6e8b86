/*
 * Loads the signed-in user's data during app start and keeps the command alive until two network
 * calls finish. Execute updates the intro loading screen and sends an init analytics event, then
 * retains the command. It starts the keycard inventory request and the active-match request, both
 * of which report back through OnNetCallComplete, which counts down a shared counter. When the
 * counter reaches zero, a complete event is sent and the command is released; a failed match
 * retrieval sends a fail event and fails the command instead. The notification loop and the
 * upgrade, unit-inventory and accelerator services are started without being waited on.
 */
namespace RalveZa
{
    using System.Collections.Generic;
    using strange.extensions.command.impl;

    public class LoadUserDataCommand : Command
    {
        [Inject]
        public IInventoryService inventoryService { get; set; }

        [Inject]
        public IMessageService messageService { get; set; }

        [Inject]
        public INetworkService networkService { get; set; }

        [Inject]
        public IMissionDataProvider missionData { get; set; }

        [Inject]
        public IMissionObjectiveDataProvider missionObjectiveData { get; set; }

        [Inject]
        public IMatchService matchService { get; set; }

        [Inject]
        public INotificationService notificationService { get; set; }

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public IEntityUpgradeService entityUpgradeService { get; set; }

        [Inject]
        public IUnitInventoryService unitInventoryService { get; set; }

        [Inject]
        public IAcceleratorService acceleratorService { get; set; }

        [Inject]
        public IGameIntroService gameIntroService { get; set; }

        [Inject]
        public SendAppLoadAnalyticsSignal sendAppLoadAnalyticsSignal { get; set; }

        /// <summary>
        /// Number of counted requests still outstanding; each counted callback decrements it and
        /// the command is released when it reaches zero.
        /// </summary>
        private int numNetCallsWaitingForCompletion;


        public override void Execute()
        {
            Logger.Log("LoadUserDataCommand");

            gameIntroService.SetLoadingMessage("LOADING_USER_DATA");
            gameIntroService.SetIntroLoadingProgress(GameIntroState.LoadingUserData, 0F, true);

            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.LOAD_USER_DATA_INIT));
            // Retain keeps the command alive after Execute returns, so the asynchronous callbacks
            // can still Release or Fail it.
            Retain();
            // The counter is set before either request starts, so a callback that runs at once
            // still sees the right count. It must equal the number of calls that lead to
            // OnNetCallComplete: the keycard inventory and the active matches.
            numNetCallsWaitingForCompletion = 2;
            LoadKeycards();

            // Only the active-match retrieval counts toward completion; the archived-match request
            // is started with no callbacks and is not waited for.
            GetCurrentCampaignMatch();

            notificationService.StartNotificationLoop();

            // Load data for crates/upgrades.
            entityUpgradeService.Init();
            unitInventoryService.Init();
            acceleratorService.Init();
        }

       
        private void LoadKeycards()
        {
            InventoryService.InventoryRetrievedHandler onInventoryRetrieved = delegate(List<ItemVO> inventory,
                                                                                       bool success) {
                                                                                           // The count goes down whatever the success flag is,
                                                                                           // so a failed keycard request still lets loading
                                                                                           // complete.
                                                                                           OnNetCallComplete();
                                                                                       };

            inventoryService.RequestInventory(InventoryCategory.KEYCARD, onInventoryRetrieved, true);
        }

        private void GetCurrentCampaignMatch()
        {
            // On success the count goes down; on failure the command fails and the count is left
            // as it is, so the complete event is not sent from this path.
            this.matchService.RetrieveAllActiveRemoteMatches(OnAllActiveMatchesRetrieved, OnFailedToRetrieveMatches);
            this.matchService.RetrieveAllArchivedRemoteMatches();
        }

        private void OnFailedToRetrieveMatches(string errorMessage)
        {
            Logger.Error(errorMessage);
            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.LOAD_USER_DATA_FAIL));
            // Fail ends the retained command through the failure path, so Release is not reached
            // through this callback.
            Fail();
        }

        private void OnAllActiveMatchesRetrieved(List<MatchVO> matches)
        {
            OnNetCallComplete();
        }

        private void OnNetCallComplete()
        {
            numNetCallsWaitingForCompletion--;
            // Worked order: the counter starts at 2; if keycards arrive first it drops to 1, and
            // the matches callback then takes it to 0, which sends the complete event and
            // releases. The "<= 0" test also catches any extra call made after zero.
            if(numNetCallsWaitingForCompletion <= 0)
            {
                sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.LOAD_USER_DATA_COMLETE));
                Release();
            }
        }
    }
}
