/*
 * Loads a JSON bundle manifest, indexes its packages by asset type and name, and serves typed
 * asset loads from those packages through a promise API. Init starts a coroutine that first builds
 * the loader table. LoadBundleManifest then reads the locally persisted manifest and indexes it by
 * guid for RuntimeBundleStorage. It replaces that manifest with a pre-downloaded or remote one and
 * rebuilds the name table, after which isReady is set and the ready signal fires. LoadBundle
 * resolves a loader for the requested type, finds the package in bundleLookupTable, gets the asset
 * bundle from storage and finishes in the LoadAsync coroutine. LoadBundle and
 * FindAllBundleNamesOfType read bundleLoaders and bundleLookupTable, so they need InitCoroutine to
 * have built both first.
 */
using UnityEngine;
using strange.extensions.promise.impl;
using System.Collections;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using System.Linq;
using System;
using RalveZa.BundlePipeline;
using Newtonsoft.Json;
using System.IO;

namespace RalveZa
{
    /// <summary>
    /// Dispatched with no arguments once InitCoroutine has loaded the manifest and set isReady.
    /// </summary>
    public class BundleServiceReadySignal : Signal{}

    public class BundleService : MonoBehaviour, IBundleService 
    {
        /// <summary>
        /// Prefixed to the persistent manifest path so the WWW request in LoadManifestFromURL can
        /// read the local file as a URL.
        /// </summary>
        public static readonly string fileProtocol = "file://";

        [Inject]
        public IRuntimeBundleStorage storage { get; set; }
        [Inject]
        public BundleServiceReadySignal bundleServiceReadySignal { get; set; }
        [Inject]
        public SendAppLoadAnalyticsSignal sendAppLoadAnalyticsSignal { get; set; }

        /// <summary>
        /// False from Init until InitCoroutine finishes LoadBundleManifest;
        /// ReloadFromCurrentManifest does not reset it.
        /// </summary>
        public bool isReady { get; private set; }
        /// <summary>
        /// Written by each manifest source in turn: the local file, the pre-downloaded JSON, the
        /// remote URL or the resources fallback. The last one to run is indexed by
        /// BuildBundleLookupTable and later saved by StoreLatestManifest.
        /// </summary>
        public RuntimeManifest manifest {get; private set;}

        private static string BundleManifestPersistentPath
        {
            get{ 
                // Under Application.persistentDataPath, so the saved manifest persists between
                // runs; StoreLatestManifest writes here and LoadBundleManifest reads from here
                // first.
                return Application.persistentDataPath + "/" + GameProperties.bundleManifestResourcePath;
            }
        }

        /// <summary>
        /// Keyed by each loader's loaderType. LoadBundle and FindAllBundleNamesOfType look up by
        /// typeof(T) and cast the result to BundleLoader&lt;T&gt;, so a loader's loaderType must
        /// match its T.
        /// </summary>
        private Dictionary<Type , BundleLoader> bundleLoaders;
        /// <summary>
        /// Outer key is the asset type string, inner key the package name (or guid during the first
        /// pass); a lookup fails if either level is missing.
        /// </summary>
        private Dictionary<string, Dictionary<string, RuntimeManifestBundle>> bundleLookupTable;

        /// <summary>
        /// Held from Init until InitCoroutine ends; calling Init again before then replaces it.
        /// </summary>
        private Action onLoadCompleteCallback; 

        public void Init(Action onInitCompleteCallback)
        {
            Logger.Log("BundleService Init", GameLoggerLevel.BUNDLES);
            isReady = false;
            onLoadCompleteCallback = onInitCompleteCallback;
            StartCoroutine(InitCoroutine());
        }

        IEnumerator InitCoroutine()
        {
            // ToDictionary throws if two loaders report the same loaderType.
            bundleLoaders = BundleLoader.GetBundleLoaders().ToDictionary(l=> l.loaderType, l=> l);
            // Waits for the whole manifest sequence, including any network download, before
            // marking the service ready.
            yield return StartCoroutine(LoadBundleManifest());
            isReady = true;
            bundleServiceReadySignal.Dispatch();

            if(onLoadCompleteCallback != null)
            {
                onLoadCompleteCallback();
            }
        }

        IEnumerator LoadBundleManifest() 
        {
            // Reads the manifest saved by StoreLatestManifest on an earlier run; if that request
            // reports an error, LoadManifestFromURL falls back to the manifest in Resources.
            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.BUNDLES_MANIFEST_INIT));
            yield return StartCoroutine(LoadManifestFromURL(fileProtocol + BundleManifestPersistentPath));
            // This pass keys packages by guid, not by name, and is handed to RuntimeBundleStorage;
            // the name table in use is kept until it is rebuilt below.
            var currentLookupTable = bundleLookupTable;
            HACK_BuildBundleLookupCache();
            RuntimeBundleStorage.localbundleLookupTable = bundleLookupTable;
            bundleLookupTable = currentLookupTable;
            // A manifest string already fetched elsewhere takes the place of the remote download;
            // if it fails to parse it is cleared so the download below runs instead.
            if (!string.IsNullOrEmpty(GameDataFetcher.preDlBundleManifest)) {
                try {
                    manifest = JsonConvert.DeserializeObject<RuntimeManifest>(GameDataFetcher.preDlBundleManifest);
                } catch (Exception) {
                    Logger.Error("Corrupted bundle manifest from STP response, try to dl new file!");
                    GameDataFetcher.preDlBundleManifest = null;
                }
            }
            // Also true after the deserialization above threw, because the catch clears the
            // string.
            if (string.IsNullOrEmpty(GameDataFetcher.preDlBundleManifest)) {
                yield return StartCoroutine(LoadManifestFromURL(GameProperties.bundleManifestUrl));
            }
            // Cleared so that a later ReloadFromCurrentManifest downloads from bundleManifestUrl
            // instead of reusing this string.
            GameDataFetcher.preDlBundleManifest = null;
            // Builds the name-keyed table from whichever manifest was loaded last, replacing the
            // table restored above.
            BuildBundleLookupTable();
            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.BUNDLES_MANIFEST_COMPLETE));
        }

        /// <summary>
        /// Groups manifest.assets by assetType and then by guid. Dictionary.Add throws if two
        /// packages of the same type share a guid.
        /// </summary>
        private void HACK_BuildBundleLookupCache()
        {
            bundleLookupTable = new Dictionary<string, Dictionary<string, RuntimeManifestBundle>>();
            foreach (RuntimeManifestBundle bundle in manifest.assets)
            {
                Dictionary<string, RuntimeManifestBundle> assetGroup;
                if (!bundleLookupTable.TryGetValue(bundle.assetType, out assetGroup))
                {
                    assetGroup = new Dictionary<string, RuntimeManifestBundle>();
                    bundleLookupTable.Add(bundle.assetType, assetGroup);
                }

                assetGroup.Add(bundle.guid, bundle);
            }
        }

        /// <summary>
        /// Same grouping as above but keyed by name, the key LoadBundle and
        /// FindAllBundleNamesOfType use. For example, packages 'a' and 'b' of type 'texture' give
        /// {'texture': {'a': ..., 'b': ...}}, while a second 'a' of that type makes Add throw.
        /// </summary>
        private void BuildBundleLookupTable()
        {
            bundleLookupTable = new Dictionary<string, Dictionary<string, RuntimeManifestBundle>>();
            foreach (RuntimeManifestBundle bundle in manifest.assets)
            {
                Dictionary<string, RuntimeManifestBundle> assetGroup;
                if (!bundleLookupTable.TryGetValue(bundle.assetType, out assetGroup))
                {
                    assetGroup = new Dictionary<string, RuntimeManifestBundle>();
                    bundleLookupTable.Add(bundle.assetType, assetGroup);
                }

                assetGroup.Add(bundle.name, bundle);
            }
        }

        /// <summary>
        /// Sets manifest from the URL's UTF-8 JSON body, or from Resources when the URL is empty or
        /// the request reports an error.
        /// </summary>
        IEnumerator LoadManifestFromURL(string url)
        {
            if(string.IsNullOrEmpty(url))
            {
                Logger.Error("BundlePipeline: GameProperties.bundleManifestUrl not set! Loading from resources instead...");
                LoadBundleManifestFromResources();
                yield break;
            }

            Logger.Log("BundlePipeline: loading latest manifest from: " + url, GameLoggerLevel.BUNDLES);
            // The using block disposes the WWW once the body has been read.
            using(WWW www = new WWW(url))
            {
                // Polls once per frame, logging the bytes received so far.
                while(!www.isDone)
                {
                    Logger.Log("Loading manifest bundle progress: " + www.bytesDownloaded, GameLoggerLevel.BUNDLES);
                    yield return null;
                }
                if(!string.IsNullOrEmpty(www.error))
                {
                    Logger.Error("BundlePipeline: failed to load latest bundle manifest from url. (" + url + ")");
                    LoadBundleManifestFromResources();
                }
                else
                {
                    string jsonString = System.Text.Encoding.UTF8.GetString(www.bytes);
                    manifest = JsonConvert.DeserializeObject<RuntimeManifest>(jsonString);
                }
            }
        }

        /// <summary>
        /// Resources.Load takes paths without extensions, so the extension is cut at the last dot:
        /// for example 'a/b.json' becomes 'a/b'. With no dot, LastIndexOf gives -1 and Substring
        /// throws. That file names one manifest resource per quality level, and the entry at the
        /// chosen index is loaded.
        /// </summary>
        private void LoadBundleManifestFromResources()
        {
            string versionResource = GameProperties.bundleManifestResourcePath.Substring(0, GameProperties.bundleManifestResourcePath.LastIndexOf('.'));
            TextAsset versionTextFile = Resources.Load(versionResource) as TextAsset;
            LatestManifestDataVO latestManifestData = JsonConvert.DeserializeObject<LatestManifestDataVO>(versionTextFile.text);

            int qualityLevel = GetIdealQualityForCurrentPlatform();
            string manifestResourcePath = latestManifestData.runtimeQualities[qualityLevel];
            TextAsset manifestText = Resources.Load(manifestResourcePath) as TextAsset;
            manifest = JsonConvert.DeserializeObject<RuntimeManifest>(manifestText.text);
        }

        /// <summary>
        /// Returns 0, so LoadBundleManifestFromResources uses the first runtimeQualities entry.
        /// </summary>
        private int GetIdealQualityForCurrentPlatform()
        {
            return 0;
        }

        /// <summary>
        /// Creates the directory first because File.WriteAllText does not create directories; the
        /// next LoadBundleManifest reads this file before anything else.
        /// </summary>
        public void StoreLatestManifest()
        {
            string path = BundleManifestPersistentPath;
            string directory = Path.GetDirectoryName(path);
            if(!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(path , JsonConvert.SerializeObject(manifest));
        }

        /// <summary>
        /// Reruns the full manifest sequence, including the local read and any download, but not
        /// the InitCoroutine steps, so isReady, the ready signal and the Init callback are left
        /// untouched.
        /// </summary>
        public void ReloadFromCurrentManifest()
        {
            StartCoroutine(LoadBundleManifest());
        }

        /// <summary>
        /// Fails the promise synchronously in three cases: no loader exists for T, the manifest has
        /// no packages of the loader's asset type, or name is absent from that group. Otherwise the
        /// promise is settled later from storage or LoadAsync. onLoadFailed is called with name
        /// before each failure is reported.
        /// </summary>
        public Promise<string, T> LoadBundle<T>(string name , bool skipUnload, Action<string> onLoadFailed = null) where T : class
        {
            RuntimeManifestBundle manifestBundle;
            Promise<string, T> bundlePromise = new Promise<string, T> ();

            // Adapts the promise to the callback shape that loaders invoke from BundleLoader.Load.
            Action<string , T> onBundleLoaded = (str, bundle) => {bundlePromise.Dispatch(str, bundle);};

            BundleLoader bundleLoader;
            if (!bundleLoaders.TryGetValue(typeof(T), out bundleLoader)) {
                string errorMsg = "Could not find bundle loader for type " + typeof (T);
                Logger.Error(errorMsg);
                if (onLoadFailed != null) {
                    onLoadFailed(name);
                }
                bundlePromise.ReportFail (new Exception (errorMsg));
                return bundlePromise;
            }
            
            BundleLoader<T> loader = (BundleLoader<T>) bundleLoader;
            Logger.Log("LoadBundle: " + name + "    (" + loader.GetType() + ")");

            Dictionary<string, RuntimeManifestBundle> assetGroup;
            if (!bundleLookupTable.TryGetValue(loader.assetType, out assetGroup))
            {
                string errorMsg = "Could not find any bundles of type '" + loader.assetType + "' in manifest";
                // Only this failure's logging depends on logErrorIfBundleIsNotFound; the other two
                // failure paths log unconditionally.
                if (loader.logErrorIfBundleIsNotFound) Logger.Error(errorMsg);
                if (onLoadFailed != null) {
                    onLoadFailed(name);
                }
                bundlePromise.ReportFail (new Exception (errorMsg));
                return bundlePromise;
            }

            if (!assetGroup.TryGetValue(name , out manifestBundle))
            {
                string errorMsg = "Failed to load bundle of type '" + loader.assetType + "' with name '" + name + "' (bundle not found in manifest)";
                Logger.Error(errorMsg);
                if (onLoadFailed != null) {
                    onLoadFailed(name);
                }
                bundlePromise.ReportFail (new Exception (errorMsg));
                return bundlePromise;
            }

            // A failure of LoadAssetBundle itself, or of the loader and its retry, is reported like
            // the other failure paths.
            Action<Exception> onFailed = ex => {
                if (onLoadFailed != null) {
                    onLoadFailed(name);
                }
                bundlePromise.ReportFail (ex);
            };
            // Storage supplies the loaded asset bundle, and the asset is then extracted by a
            // coroutine running on this MonoBehaviour.
            storage.LoadAssetBundle(manifestBundle, false).Then (assetBundleData => {
                StartCoroutine(LoadAsync<T>(loader, manifestBundle, assetBundleData, skipUnload, onBundleLoaded, onFailed));
            }).Fail (onFailed);

            return bundlePromise;
        }

        /// <summary>
        /// Callback form of the promise API: the success callback is attached with Then, while
        /// failures reach the caller only through onLoadFailed.
        /// </summary>
        public void LoadBundle<T>(string name , bool skipUnload, Action<string, T> onBundleLoaded, Action<string> onLoadFailed = null) where T : class
        {
            this.LoadBundle<T>(name , skipUnload, onLoadFailed).Then(onBundleLoaded);
        }

        /// <summary>
        /// Waits for the asset, hands it to the loader, then unloads the package unless skipUnload
        /// is set; if the loader throws, it retries once with the package's mainAsset, and a second
        /// throw is handed to onFailed.
        /// </summary>
        IEnumerator LoadAsync<T>(BundleLoader<T> loader, RuntimeManifestBundle manifestBundle, BundleLoadData assetBundleData, bool skipUnload, Action<string, T> onBundleLoaded, Action<Exception> onFailed) where T : class
        {
            var assetPath = loader.GetLocalAssetPath(manifestBundle);
            Logger.Log(string.Format("Sending async bundle request: {0} manifestBundle: {1}", assetPath, manifestBundle), GameLoggerLevel.BUNDLES);
            UnityEngine.Object asset = null;
            // Synchronous loaders take the first object from LoadAssetWithSubAssets, or null if
            // there is none; the others wait frame by frame on LoadAssetAsync.
            if (loader.isSynchronous) {
                asset = assetBundleData.assetBundle.LoadAssetWithSubAssets(assetPath).FirstOrDefault();
            } else {
                var bundleRequest = assetBundleData.assetBundle.LoadAssetAsync(assetPath);

                while (!bundleRequest.isDone)
                {
                    yield return null;
                }

                asset = bundleRequest.asset;
            }

            Logger.Log(string.Format("Async bundle request complete: {0} manifestBundle: {1}", assetPath, manifestBundle), GameLoggerLevel.BUNDLES);

            try {
                loader.SetAssetBundle(assetBundleData.assetBundle);
                // onBundleLoaded is passed through, so the promise resolves only when the loader
                // calls it.
                loader.Load(manifestBundle, asset, onBundleLoaded);

                // unloadAllOnComplete is passed to AssetBundle.Unload, where true also destroys
                // the objects loaded from the bundle.
                if(!skipUnload) assetBundleData.assetBundle.Unload(loader.unloadAllOnComplete);
            } catch(Exception e) {
                Logger.Log(string.Format("Bundle failed to async load with exception: {0}, name: {1}, retrying sync main asset", e.Message, manifestBundle), GameLoggerLevel.BUNDLES);
                try {
                    loader.SetAssetBundle(assetBundleData.assetBundle);
                    // The bundle's mainAsset takes the place of the asset loaded above.
                    loader.Load(manifestBundle, assetBundleData.assetBundle.mainAsset, onBundleLoaded);

                    if(!skipUnload) assetBundleData.assetBundle.Unload(loader.unloadAllOnComplete);
                } catch (Exception err) {
                    Logger.Error("Bundle load callback failed for bundle: " + manifestBundle.ToString() + " name: " + manifestBundle.name);
                    Debug.LogException(err);
                    onFailed(err);
                    yield break;
                }
            }
            yield return null;
        }

        /// <summary>
        /// Returns the names for T's asset type from the name-keyed table. It logs and returns null
        /// when there is no loader or no group, so callers must handle null, as TextureLibrary
        /// does.
        /// </summary>
        public string[] FindAllBundleNamesOfType<T>() where T : class
        {
            BundleLoader bundleLoader;
            if (!bundleLoaders.TryGetValue(typeof(T), out bundleLoader))
            {
                Logger.Error("Could not find bundle loader for type " + typeof(T));
                return null;
            }

            BundleLoader<T> loader = (BundleLoader<T>)bundleLoader;

            Dictionary<string, RuntimeManifestBundle> assetGroup;
            if (!bundleLookupTable.TryGetValue(loader.assetType, out assetGroup))
            {
                Logger.Error("Could not find any bundles of type '" + loader.assetType + "' in manifest");
                return null;
            }

            return assetGroup.Keys.ToArray();
        }
    }
}
