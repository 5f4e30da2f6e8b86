/*
 * Keeps the startup sequence paused while the bundles needed at launch are fetched. Once the
 * bundle service has initialized, it starts a coroutine and audio setup side by side. The
 * coroutine waits for the bundle updater to reach REQUIRED_BUNDLE_PRIORITY, warms the rarity
 * colours and then initializes the bundled textures library. That library's callback completes the
 * command. While this runs, bundle caching events move the intro progress bar up to 95%. The
 * caching listener is added in Execute and removed in OnBundleLoadingComplete.
 */
using System.Collections;
using strange.extensions.command.impl;
using UnityEngine;

namespace RalveZa
{
    public class LoadInitialBundlesCommand : Command
    {
        /// <summary>
        /// The priority level the bundle updater must reach before loading goes on; it is passed to
        /// WaitForPriorityLevelCoroutine.
        /// </summary>
        public const int REQUIRED_BUNDLE_PRIORITY = 99;

        [Inject] public IBundleService bundleService { get; set; }
        [Inject] public IBundleUpdaterService bundleUpdaterService { get; set; }
        [Inject] public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }
        [Inject] public IRarityColorService rarityColorService { get; set; }
        [Inject] public IMapTextureLibraryService mapTextureLibraryService { get; set; }
        [Inject] public SendAppLoadAnalyticsSignal sendAppLoadAnalyticsSignal { get; set; }
        [Inject] public SendAppLoadStateAnalyticsSignal sendAppLoadStateAnalyticsSignal { get; set; }
        [Inject] public IGameIntroService gameIntroService { get; set; }
        [Inject] public IAudioService audioService { get; set; }
        [Inject] public IOperationExecutor executor { get; set; }
        [Inject] public IUIPrefabService uiPrefabService { get; set; }
        [Inject] public BundleCachingSignal bundleCachingSignal { get; set; }

        public override void Execute()
        {
            // Keeps the command alive after Execute returns. The matching Release is at the end of
            // OnBundleLoadingComplete.
            Retain();

            Logger.Log("LoadInitialBundlesCommand", GameLoggerLevel.COMMANDS);

            bundleCachingSignal.AddListener(OnBundleCachingChanged);

            gameIntroService.HideSupplementaryLogo();
            gameIntroService.SetIntroLoadingProgress(GameIntroState.DownloadingBundles, 0);
            gameIntroService.SetLoadingMessage(Localization.Get("LOADING_BUNDLES"));

            // Bundle data loading and audio start are separate branches inside this callback.
            // Music playback has no effect on when the command completes.
            bundleService.Init(() =>
            {
                executor.Execute(BundleDataCompleteCoroutine());
                audioService.Init().Then(() =>
                {
                    AudioInfoVO info = audioService.GetAudioInfo(-867463475);
                    audioService.PlayMusic(info);
                });
            });
        }

        private void OnBundleCachingChanged(BundleCachingSignalParams cachingParams)
        {
            // Caching progress fills only 0 to 0.95 of the bar, and the LoadingGameData stage
            // starts at 0.95. For example, index 10 of 40 gives 0.25 × 0.95 = 0.2375.
            float percent = (cachingParams.index / (float)cachingParams.totalCount) * 0.95f;
            // Progress never drops below the intro service's current additional progress, so the
            // bar does not move backwards.
            percent = Mathf.Max(percent, gameIntroService.currentAditionalProgress);
            gameIntroService.SetIntroLoadingProgress(GameIntroState.DownloadingBundles, percent);
        }

        //This is the priority bundle data that won't get download out side of the app
        private IEnumerator BundleDataCompleteCoroutine()
        {
            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.BUNDLES_DOWNLOAD_INIT));

            bundleUpdaterService.Init();
            // Waits until the updater reports that priority level 99 has been reached.
            yield return CoroutineUtil.StartCoroutine(bundleUpdaterService.WaitForPriorityLevelCoroutine(REQUIRED_BUNDLE_PRIORITY));

            // So it's faster to get the rarity colors for events triggered earlier
            rarityColorService.GetRarityColors("common");

            // The textures library's completion callback, not the end of this coroutine, is what
            // finishes the command.
            bundledTexturesLibrary.Init(OnBundleLoadingComplete);
        }

        private void OnBundleLoadingComplete()
        {
            sendAppLoadStateAnalyticsSignal.Dispatch(null);
            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.BUNDLES_DOWNLOAD_COMPLETE_LOAD));
            // 0.95 continues from the ceiling of the caching progress.
            gameIntroService.SetIntroLoadingProgress(GameIntroState.LoadingGameData, 0.95f);

            // The listener is removed so that later caching events no longer move this stage's
            // progress bar.
            bundleCachingSignal.RemoveListener(OnBundleCachingChanged);

            // Next are the prefabs to load
            uiPrefabService.LoadDefaultDatabase();

            Release();
        }
    }
}
