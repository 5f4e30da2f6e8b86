/*
 * Loads the primary game data and keeps the startup sequence waiting until all of it is ready.
 * Execute starts every load at once. Each load reports to CheckCompleteStatus, which counts
 * completions and, on reaching TOTAL_DATA_PROVIDERS_COUNT, releases the manifest file data, sends
 * analytics and ends the command. Loads can finish in any order. The trigger collection is always
 * loaded before the latest match data, because the match data load starts inside the trigger
 * load's callback.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
    public class LoadPrimaryGameDataCommand : Command
    {
        [Inject] public IAchievementDataProvider achievementData { get; set; }
        [Inject] public ICredDataProvider credData { get; set; }
        [Inject] public IGachaInfoDataProvider gachaData { get; set; }
        [Inject] public IExperienceDataProvider experienceData { get; set; }
        [Inject] public ITipsDataProvider tipsData { get; set; }
        [Inject] public IUpgradeDataProvider upgradeData { get; set; }
        [Inject] public IProductCatalogDataProvider productCatalogData { get; set; }
        [Inject] public ITagCatalogDataProvider tagCatalogData { get; set; }
        [Inject] public IUnitSortingDataProvider unitSortingData { get; set; }
        [Inject] public ISensoTrainingDataProvider sensoTrainingDataProvider { get; set; }
        [Inject] public SendAppLoadAnalyticsSignal sendAppLoadAnalyticsSignal { get; set; }
        [Inject] public SendAppLoadStateAnalyticsSignal sendAppLoadStateAnalyticsSignal { get; set; }
        [Inject] public ISparkProfileDataProvider sparkProfileData { get; set; }
        [Inject] public ISparkBehaviorDataProvider sparkBehaviorData { get; set; }
        [Inject] public IMatchDataController matchDataController { get; set; }
        [Inject] public IUnlocksDataProvider featureUnlockData { get; set; }
        [Inject] public IGameIntroService gameIntroService { get; set; }
        [Inject] public ITriggerDataProvider triggerDataProvider { get; set; }
        [Inject] public IManifestFileDataProvider manifestFileData { get; set; }
        [Inject] public ICampaignDataProvider campaignData { get; set; }

        [Inject] public DataLoadTimedoutSignal dataLoadTimedoutSignal { get; set; }

        /// <summary>
        /// Must equal the number of CheckCompleteStatus callbacks wired in Execute: thirteen
        /// providers, all match data and upgrade data make 15. Adding a provider without raising it
        /// releases early; a callback that never fires stalls loading.
        /// </summary>
        private const int TOTAL_DATA_PROVIDERS_COUNT = 15;
        /// <summary>
        /// Shared by every completion callback; it starts at 0 for each command instance.
        /// </summary>
        private int currentDataCompleteCount = 0;

        public override void Execute()
        {
            Logger.Log("LoadPrimaryGameDataCommand", GameLoggerLevel.COMMANDS);
            // Keeps the command alive until the count in CheckCompleteStatus reaches the total.
            Retain();

            gameIntroService.SetLoadingMessage(Localization.Get("LOADING_GAME_DATA"));

            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.DATA_DOWNLOAD_INIT));

            // Some providers return promises and others take callbacks; both styles report through
            // CheckCompleteStatus, and the loaded values are not used here.
            achievementData.Init().Then(ach => CheckCompleteStatus("achievementData"));
            credData.Init(() => CheckCompleteStatus("credData"));
            gachaData.Init().Then(gacha => CheckCompleteStatus("gachaData"));
            experienceData.Init().Then(() => CheckCompleteStatus("experienceData"));
            featureUnlockData.Init(() => CheckCompleteStatus("featureUnlockData"));
            tipsData.Init(() => CheckCompleteStatus("tipsData"));
            productCatalogData.Init(() => CheckCompleteStatus("productCatalogData"));
            tagCatalogData.Init(() => CheckCompleteStatus("tagCatalogData"));
            unitSortingData.Init(() => CheckCompleteStatus("unitSortingData"));
            sparkProfileData.Init(() => CheckCompleteStatus("sparkProfile"));
            sparkBehaviorData.Init(() => CheckCompleteStatus("sparkBehavior"));
            sensoTrainingDataProvider.Init(() => CheckCompleteStatus("sensoTrainingData"));
            campaignData.Init(() => CheckCompleteStatus("campaignData"));

            // The trigger collection load is not counted itself. Only the chained LoadLatestData
            // completion counts, as "all-match-data".
            matchDataController.LoadLatest<ITriggerDataProvider, SwfTriggerCollectionVO>(triggerDataProvider, "triggerCollectionData", triggers =>
            {
                matchDataController.LoadLatestData(() => CheckCompleteStatus("all-match-data"));
            });

            upgradeData.Init(() => CheckCompleteStatus("upgradeData"));
        }

        private void CheckCompleteStatus(string dataName)
        {
            // The logged number is the count after this completion; for example, the third
            // callback prints "(3/15)".
            Logger.Log("'" + dataName + "' Data Complete. (" + (currentDataCompleteCount + 1) + "/" + TOTAL_DATA_PROVIDERS_COUNT + ")", GameLoggerLevel.DATA_PROVIDER);
            currentDataCompleteCount++;
            // For example, after 14 completions the next callback brings the count to 15 and
            // enters this block.
            if (currentDataCompleteCount >= TOTAL_DATA_PROVIDERS_COUNT)
            {
                Logger.Log("Primary Game Data Complete", GameLoggerLevel.DATA_PROVIDER);
                // The manifest file data is released only after every load has reported.
                manifestFileData.ReleaseData();
                sendAppLoadStateAnalyticsSignal.Dispatch(null);
                sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.DATA_DOWNLOAD_COMPLETE));
                Release();
            }
        }
    }
}
