/*
 * Downloads every package in the current manifest into the local cache in the background, highest
 * download priority first, and reports progress through signals and availablePriorityLevel. Init
 * hooks ResumeBackgroundDownloads to the manifest-reloaded signal, so each reload restarts the
 * pass from the top against the new manifest. BackgroundDownloadCoroutine skips cached packages
 * and retries each uncached one once per second until storage reports it cached. It lowers
 * availablePriorityLevel as each group finishes and, at the end, saves the manifest through
 * IBundleService.StoreLatestManifest. WaitForPriorityLevelCoroutine lets callers wait until every
 * group at or above a given priority is cached.
 */
using UnityEngine;
using System;
using RalveZa.BundlePipeline;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    public class BundleUpdaterService : MonoBehaviour, IBundleUpdaterService 
    {
        [Inject]
        public BundleManifestReloadedSignal bundleManifestReloadedSignal {get; set;}
        [Inject]
        public IBundleService bundleService {get; set;}
        [Inject]
        public IRuntimeBundleStorage bundleStorage {get; set;}
        [Inject]
        public SendAppLoadAnalyticsSignal sendAppLoadAnalyticsSignal { get; set; }
        [Inject]
        public BundleCachingSignal bundleCachingSignal {get; set;}

        public bool isCurrentlyDownloading { get; private set; }
        public bool isUpdateComplete { get; private set; }
        /// <summary>
        /// Priority of the last group fully cached. It starts at 9999999, so waits on lower targets
        /// continue until a group finishes, and it drops to 0 once all groups are cached.
        /// </summary>
        public int availablePriorityLevel { get; private set; }
        
        /// <summary>
        /// Handle to the running pass, kept so Resume and Pause can stop it; it is not cleared when
        /// the pass ends.
        /// </summary>
        private Coroutine backgroundDownloadCoroutine;

        public void Init()
        {
            bundleManifestReloadedSignal.AddListener(ResumeBackgroundDownloads);
            ResumeBackgroundDownloads();
        }

        public void ResumeBackgroundDownloads()
        {
            // Stopping the old pass first keeps two passes from writing the same state after a
            // reload.
            if(backgroundDownloadCoroutine != null)
            {
                StopCoroutine(backgroundDownloadCoroutine);
            }

            backgroundDownloadCoroutine = StartCoroutine(BackgroundDownloadCoroutine());
        }

        /// <summary>
        /// isUpdateComplete and availablePriorityLevel keep the values the stopped pass left.
        /// </summary>
        public void PauseBackgroundDownloads()
        {
            Logger.Log("Bundles background download paused", GameLoggerLevel.BUNDLES);
            if(backgroundDownloadCoroutine != null) {
                StopCoroutine(backgroundDownloadCoroutine);
                isCurrentlyDownloading = false;
            }
        }

        /// <summary>
        /// Returns at once, with an error log, if no pass is running; otherwise it waits frame by
        /// frame. For example, with groups 5, 3 and 1 and a target of 4, the loop ends when group 3
        /// finishes and the level becomes 3.
        /// </summary>
        public IEnumerator WaitForPriorityLevelCoroutine(uint downloadPriorityLevelTarget)
        {
            if(!isCurrentlyDownloading)
            {
                Logger.Error("Don't use BundleUpdaterService.WaitForPriorityLevelCoroutine when background download is not running");
                yield break;
            }

            while(availablePriorityLevel > downloadPriorityLevelTarget)
            {
                yield return null;
            }
        }

        IEnumerator BackgroundDownloadCoroutine()
        {
            Logger.Log("Starting bundles background download", GameLoggerLevel.BUNDLES);

            isCurrentlyDownloading = true;
            isUpdateComplete = false;
            availablePriorityLevel = 9999999;

            // The cache checks below need Unity's Caching system to be ready.
            while(!Caching.ready)
            {
                yield return null;
            }

            RuntimeManifest bundleManifest = bundleService.manifest;

            // Groups by downloadPriority and orders the keys from largest to smallest, so larger
            // numbers download first.
            List<IGrouping<int , RuntimeManifestBundle>> bundlesByPriority = bundleManifest.assets.GroupBy(b=> b.downloadPriority).OrderBy(g=> g.Key).Reverse().ToList();
            foreach(IGrouping<int , RuntimeManifestBundle> group in bundlesByPriority)
            {
                // Same value as group.Key.
                int groupPriorityLevel = group.First().downloadPriority;
                List<RuntimeManifestBundle> uncachedBundles = group.Where(b=> !bundleStorage.IsCached(b)).ToList();
                // A fully cached group still lowers the available level.
                if(uncachedBundles.Count == 0)
                {
                    availablePriorityLevel = groupPriorityLevel;
                    continue;
                }

                Logger.Log(string.Format("Caching bundles with priority: {0} ({1})",group.Key, uncachedBundles.Count), GameLoggerLevel.BUNDLES);

                int bundlesCached = 0;
                foreach(RuntimeManifestBundle bundle in uncachedBundles)
                {
                    Logger.Log("Caching Bundle: " + bundle.ToString(), GameLoggerLevel.BUNDLES);
                    bundlesCached++;
                    // There is no retry limit: an uncached package is retried every second until
                    // IsCached returns true, and the caching signal is sent again with the same
                    // counts on each attempt.
                    while (true) {
                        bundleCachingSignal.Dispatch(new BundleCachingSignalParams(bundle.name, bundlesCached, uncachedBundles.Count));
                        yield return StartCoroutine(bundleStorage.CacheAssetBundle(bundle));
                        if(!bundleStorage.IsCached(bundle)) {
                            yield return new WaitForSeconds(1);
                        } else {
                            break;
                        }
                    }
                }

                availablePriorityLevel = groupPriorityLevel;
            }
            
            isCurrentlyDownloading = false;
            isUpdateComplete = true;
            availablePriorityLevel = 0;

            // Reached only when the loop completes, so a stopped or restarted pass never saves the
            // manifest.
            bundleService.StoreLatestManifest();
            Logger.Log("All bundles are now up to date", GameLoggerLevel.BUNDLES);

            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.BUNDLES_DOWNLOAD_COMPLETE));
        }
    }
}
