/*
 * Loads asset bundles by guid, first from the local streaming assets folder and then from the
 * remote base URL if the local load fails. LoadAssetBundle registers one promise per guid in
 * currentLoadData and starts a coroutine. The local path uses WWW and the remote path uses
 * UnityWebRequest, and both report to ProcessBundleLoad. ProcessBundleLoad retries a local failure
 * remotely, fails the promise on a remote failure, and otherwise dispatches the data and clears
 * the entry. CacheAssetBundle waits on that promise, records the guid per asset type in the static
 * lookup table and unloads the bundle. IsCached reads the same table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using strange.extensions.promise.impl;
using Newtonsoft.Json;

namespace RalveZa.BundlePipeline {
    /// <summary>
    /// Value handed to a load's promise: the loaded bundle and the byte count reported by whichever
    /// request produced it.
    /// </summary>
    public class BundleLoadData {
        public AssetBundle assetBundle;
        public ulong downloadSize;
    }

	/// <summary>
	/// Downloads and stores asset bundles on a per manifest guid basis.
	/// </summary>
    public class RuntimeBundleStorage : MonoBehaviour, IRuntimeBundleStorage {
        /// <summary>
        /// Path segment placed after BundleBaseUrl in remote URLs; local paths use FullStorageDir
        /// instead.
        /// </summary>
        public static readonly string StorageDir = "bundles/bundles";
        public static string BundleBaseUrl {
            get { return GameProperties.bundleBaseUrl; }
        }
        /// <summary>
        /// Local bundle files live directly under the streaming assets folder; GetLocalUrl adds a
        /// file scheme only when this path lacks one.
        /// </summary>
        public static string FullStorageDir {
            get { return Application.streamingAssetsPath + "/bundles"; }
        }
        /// <summary>
        /// Records, by asset type and then guid, the bundles that CacheAssetBundle has loaded, and
        /// IsCached reads it. Nothing here creates it, and CacheAssetBundle indexes it without a
        /// null check, so it must be assigned before a load succeeds there.
        /// </summary>
        public static Dictionary<string, Dictionary<string, RuntimeManifestBundle>> localbundleLookupTable;
        /// <summary>
        /// In-flight loads keyed by bundle guid. An entry exists from LoadAssetBundle until
        /// ProcessBundleLoad dispatches its data or fails it, so concurrent requests for the same guid share
        /// one promise.
        /// </summary>
        private Dictionary<string, Promise<BundleLoadData>> currentLoadData;

        public RuntimeBundleStorage() {
            currentLoadData = new Dictionary<string, Promise<BundleLoadData>>();
        }
		
		//Loads the asset bundle using coroutines
        public Promise<BundleLoadData> LoadAssetBundle(RuntimeManifestBundle bundle, bool forceRemote = false) {
            Promise<BundleLoadData> loadData;
            // A repeat request for a guid that is still loading gets the same promise and starts
            // no coroutine, so its forceRemote flag has no effect.
            if (currentLoadData.TryGetValue(bundle.guid, out loadData)) {
                Logger.Log("Bundle loading already in-progress: " + bundle.guid, GameLoggerLevel.BUNDLES);
                return loadData; //bundle is being loaded.  do nothing.
            }
            loadData = new Promise<BundleLoadData>();
            // Registered before the coroutine starts, so requests made while the load runs find
            // this entry.
            currentLoadData.Add(bundle.guid, loadData);
            Logger.Log(string.Format("Adding bundle to loading data cache, manifestBundle: {0}", bundle), GameLoggerLevel.BUNDLES);
            if (forceRemote) { //The app is retrying to load this bundle locally, but failed, so force remote.
                StartCoroutine(LoadBundleCoroutine(false, bundle));
            } else {
                StartCoroutine(LoadBundleCoroutine(true, bundle));
            }
			return loadData;
        }

		//Loads the asset bundle using coroutines
        private IEnumerator LoadBundleCoroutine(bool localLoad, RuntimeManifestBundle manifestBundle) {
            // The url is used only on the remote path; the local path rebuilds the same local URL
            // inside LoadLocalBundleCoroutine.
            var url = localLoad ? GetLocalUrl(manifestBundle.guid) : GetRemoteUrl(manifestBundle.guid);
            if (localLoad) {
                yield return LoadLocalBundleCoroutine(manifestBundle);
                yield break;
            }
            Logger.Log("LoadBundleCoroutine: Loading bundle: " + manifestBundle.ToString() + "\turl: " + url, GameLoggerLevel.BUNDLES);

            // Version 0 is passed here; IsCached asks Caching.IsVersionCached about the same
            // remote URL with the same version.
            using (UnityWebRequest www = UnityWebRequest.GetAssetBundle(url, 0))
            {
                yield return www.Send();
                if (!string.IsNullOrEmpty(www.error)) {
                    // Errors pass null data; localLoad is false on this path, so ProcessBundleLoad
                    // fails the promise instead of retrying.
                    yield return StartCoroutine(ProcessBundleLoad(www.error, manifestBundle, localLoad, null));
                } else {
                    BundleLoadData data = new BundleLoadData();
                    data.assetBundle = ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle;
                    data.downloadSize = www.downloadedBytes;
                    yield return StartCoroutine(ProcessBundleLoad(string.Empty, manifestBundle, localLoad, data));
                }
            }
        }

        private IEnumerator LoadLocalBundleCoroutine(RuntimeManifestBundle manifestBundle) {
            var url = GetLocalUrl(manifestBundle.guid);
            Logger.Log("LoadLocalBundleCoroutine: Loading bundle: " + manifestBundle.ToString() + "\turl: " + url, GameLoggerLevel.BUNDLES);
            using (var www = new WWW(url)) {
                yield return www;
                // Passing localLoad as true makes ProcessBundleLoad respond to this error with a
                // remote attempt.
                if (!string.IsNullOrEmpty(www.error)) {                    
                    yield return StartCoroutine(ProcessBundleLoad(www.error, manifestBundle, true, null));
                } else {
					BundleLoadData data = new BundleLoadData();
                    data.assetBundle = www.assetBundle;
                    data.downloadSize = (ulong)www.bytesDownloaded;
                    yield return StartCoroutine(ProcessBundleLoad(string.Empty, manifestBundle, true, data));
                }
            }
        }

        /// <summary>
        /// A local error starts a remote attempt and leaves the guid's promise
        /// pending so that the attempt can settle it. A remote error fails the promise.
        /// </summary>
        private IEnumerator ProcessBundleLoad(string error, RuntimeManifestBundle manifestBundle, bool localLoad, BundleLoadData data = null) {
            // Fails the promise only if the guid is still registered; removing the entry is left
            // to the caller.
            System.Action invokeFail = () => {
                Promise<BundleLoadData> pendingData;
                if (currentLoadData.TryGetValue(manifestBundle.guid, out pendingData)) {
                    pendingData.ReportFail(new Exception(string.Format("Failed to extract bundle from WWW: {0}", manifestBundle)));
                }                                                       
            };
            if (!string.IsNullOrEmpty(error)) {
                if (!localLoad) {
                    Logger.Log("Remote bundle load failed: " + manifestBundle.ToString() + "\terror: " + error, GameLoggerLevel.BUNDLES);
                    invokeFail();
                    currentLoadData.Remove(manifestBundle.guid);
                    yield break;
                }
                Logger.Log("Rerequesting Loading bundle: " + manifestBundle.ToString(), GameLoggerLevel.BUNDLES);
                // Started but not yielded on, so this coroutine ends at once while the remote
                // attempt runs on its own and later reaches ProcessBundleLoad with localLoad
                // false.
                StartCoroutine(LoadBundleCoroutine(false, manifestBundle));
                yield break;
            }
            // A report with no error and no data fails the promise, but the entry is not removed
            // here.
            if (data == null) {
                invokeFail();
                yield break;
            }
            
            Logger.Log(string.Format("Bundle loaded: {0} as {1}", manifestBundle, localLoad ? "local" : "remote"), GameLoggerLevel.BUNDLES);
			Promise<BundleLoadData> loadData;
            if (currentLoadData.TryGetValue(manifestBundle.guid, out loadData)) {
                loadData.Dispatch(data);
            }
            Logger.Log(string.Format("Clearing bundle from loading data cache, manifestBundle: {0}", manifestBundle), GameLoggerLevel.BUNDLES);
            // With the entry gone, a later LoadAssetBundle for this guid starts a fresh load
            // instead of returning this settled promise.
            currentLoadData.Remove(manifestBundle.guid);            			
        }
        
		//The local bundle path.  NOT guaranteed to exist.
        private string GetLocalBundlePath(string guid) {
            return string.Format("{0}/{1}.bundle", FullStorageDir, guid);
        }

        private string GetLocalUrl(string guid) {
            var path = GetLocalBundlePath(guid);
            return path.Contains("://") ? path : "file://" + path;
		}
		
		//Retrieve the remote path for a bundle
        private string GetRemoteUrl(string guid) {
            // No separator is added after the base URL, so a base of B/ and guid g give
            // B/bundles/bundles/g.bundle.
            return string.Format("{0}{1}/{2}.bundle", BundleBaseUrl, StorageDir, guid);
        }

		//Loads and caches an asset bundle.
		public IEnumerator CacheAssetBundle(RuntimeManifestBundle manifestBundle) {
			var guid = manifestBundle.guid;
			var existingLoadDone = false;
			Promise<BundleLoadData> existingLoadData;
			// When a load is already in flight, this waits for it to settle either way and returns
			// without recording the guid in the lookup table.
			if (currentLoadData.TryGetValue(guid, out existingLoadData)) {
				Logger.Log("Retrying assetBundle: " + guid, GameLoggerLevel.BUNDLES);
				existingLoadData.Then((Action<BundleLoadData>) (existingData => {
					existingLoadDone = true;
				})).Fail(ex => {
					existingLoadDone = true;
				});
				while (!existingLoadDone) {
					yield return null;
				}
				yield break;
			}
			// Starts a local-first load. The flag is set only when the bundle data is not null or
			// when the load fails.
			this.LoadAssetBundle(manifestBundle, false)
				.Then((Action<BundleLoadData>) (bundleData => {
					if (bundleData != null) {
						// The guid joins the asset type's records, so the bundles cached before it
						// stay recorded.
						var newDict = new Dictionary<string, RuntimeManifestBundle>();
						newDict.Add(guid, manifestBundle);
						// A known asset type gains the guid in its existing dictionary, and
						// newDict is used only for an asset type not yet seen.
						if (localbundleLookupTable.ContainsKey(manifestBundle.assetType)) {
							localbundleLookupTable[manifestBundle.assetType][guid] = manifestBundle;
						} else {
							localbundleLookupTable.Add(manifestBundle.assetType, newDict);
						}
						existingLoadDone = true;
						// Unload(true) also destroys objects loaded from the bundle; only the
						// record of the guid is kept.
						bundleData.assetBundle.Unload(true);
					}
				})).Fail(ex => {
					existingLoadDone = true;
				});
			// Yields one frame at a time until a promise callback sets the flag.
			while (!existingLoadDone) {
				yield return null;
			}
		}

		public bool IsCached(RuntimeManifestBundle manifestBundle) {
			string guid = manifestBundle.guid;
			Dictionary<string, RuntimeManifestBundle> bundleLookup;
			RuntimeManifestBundle currentManifestBundle;
			// A guid counts as cached when it is recorded under its asset type, or when Unity's
			// cache holds its remote URL at version 0, the version the remote download requests.
			if (localbundleLookupTable != null &&
				localbundleLookupTable.TryGetValue(manifestBundle.assetType, out bundleLookup) &&
				bundleLookup.TryGetValue(manifestBundle.guid, out currentManifestBundle)) {
				return true;
			}
			if (Caching.IsVersionCached(GetRemoteUrl(guid), 0)) {
				return true;
			}
			return false;
		}
	}
}
