/*
 * Resolves a game-data manifest into local files and serves each file's content on request. Init
 * asks the fetcher for the manifest, then InitManifest indexes the entries by key and works out
 * which ones already exist under streaming assets or persistent data, matching on the file name,
 * which is the entry hash. It downloads the rest and resolves the init promise once every download
 * succeeds. After that, a data id becomes a key of the form id.version.variation, and
 * GetManifestData loads that entry's content from memory, local disk or the network, in that
 * order. The working lists are shared by the setup methods and are cleared once setup completes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using RalveZa.BattleCore;
using RalveZa.Utils;
using UnityEngine;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Text;
using UnityEngine.Networking;

namespace RalveZa
{
    public class ManifestFileDataProvider : IManifestFileDataProvider
    {
        /// <summary>
        /// Used when GameProperties names no variation for an id, and as the fallback when the
        /// named variation is not in the manifest.
        /// </summary>
        const string DEFAULT_VARIATION = "a";
        
		[Inject]
		public IGameDataFetcher gameDataFetcher { get; set; }

        [Inject]
        public DataLoadTimedoutSignal dataLoadTimedoutSignal { get; set; }

		List<ManifestFileVO> manifestFiles;
		/// <summary>
		/// Keyed by each entry's key, which GetManifestFileVO looks up as id.version.variation; it
		/// is filled by InitManifest, so lookups need Init to have run.
		/// </summary>
		Dictionary<string, ManifestFileVO> manifestFilesMap;
		/// <summary>
		/// These lists exist only during setup; InitFinilize sets them back to null.
		/// </summary>
		List<ManifestFileVO> localPersistentDataFiles;
		List<ManifestFileVO> localStreamingAssetsFiles;
		/// <summary>
		/// If this is non-null when InitManifest starts, the disk scan is skipped and this list is
		/// taken as the set to download.
		/// </summary>
		List<ManifestFileVO> filesMissing;

        /// <summary>
        /// The returned promise resolves only through InitFinilize, after every missing file has
        /// downloaded; a failed download reports failure instead.
        /// </summary>
        public Promise Init()
		{
            var initPromise = new Promise();
            gameDataFetcher.GetManifest().Then((manifest) =>
            {
                this.InitManifest(manifest, initPromise);
            });
            
            return initPromise;
		}

        /// <summary>
        /// Unpacks a zip of data files into the persistent folder and records which manifest
        /// entries it supplied. Zip entries are matched by their file name without extension
        /// against the manifest hashes. Directory entries, unmatched names and paths that would
        /// leave the folder are skipped. Matched entries keep their raw bytes in preLoadedData for
        /// the first GetManifestData call. Every hash not seen in the zip goes into filesMissing,
        /// which InitManifest then downloads instead of scanning the disk.
        /// </summary>
        void InitPresistendData(ManifestVO<ManifestFileVO> manifest, byte[] data)
        {
            if (data != null && data.Length > 0)
            {
                var zipFile = ZipFile.Read(data);
                if (zipFile != null)
                {
                    this.localStreamingAssetsFiles = new List<ManifestFileVO>();
                    this.localPersistentDataFiles = new List<ManifestFileVO>();

                    var validFilesSet = new HashSet<string>();
                    var hashDict = new Dictionary<string, ManifestFileVO>();
					foreach(var file in manifest.files)
					{
                        hashDict[file.hash] = file;
                    }
                            
                    foreach (var zipArchive in zipFile)
                    {
                        if(zipArchive.FileName.EndsWith("/"))
                        {
                            continue;
                        }

                        // The entry name is resolved relative to the persistent folder, so a name
                        // such as '../x.json' lands outside it and is skipped.
                        if(!IsInsideFolder(GameDataFetcher.persistentDataDirPath, zipArchive.FileName))
                        {
                            Logger.Warn($"Skipping zip entry outside of data folder: {zipArchive.FileName}");
                            continue;
                        }

                        var nameWithoutEx = Path.GetFileNameWithoutExtension(zipArchive.FileName);
                        ManifestFileVO manifestVo;
                        if(!hashDict.TryGetValue(nameWithoutEx, out manifestVo))
                        {
                            continue;
                        }

                        // Once an entry is marked bytes, later zip entries with the same hash are
                        // ignored. A .zero entry met first therefore wins over a .json one; if the
                        // .json comes first, the later .zero replaces it.
                        if(manifestVo.preDataFormatType == PreDataFormatType.bytes)
                        {
                            continue;
                        }

                        var ext = Path.GetExtension(zipArchive.FileName);
                        // Entries ending in .zero are marked bytes; any other extension is marked
                        // json.
                        manifestVo.preDataFormatType = ext == ".zero" ? PreDataFormatType.bytes : manifestVo.preDataFormatType = PreDataFormatType.json;

                        manifestVo.preLoadedData = zipArchive._FileData;
                        validFilesSet.Add(nameWithoutEx);
                        zipArchive.Extract(GameDataFetcher.persistentDataDirPath);
                    }

                    this.filesMissing = new List<ManifestFileVO>();
                    foreach (var file in manifest.files)
                    {
                        // validFilesSet holds the hashes taken from the zip; every other entry has
                        // to be downloaded.
                        if(validFilesSet.Contains(file.hash))
                        {
                            continue;
                        }

                        this.filesMissing.Add(file);
                    }
                    Logger.Log($"Setup Presistent Data Done", GameLoggerLevel.DATA_PROVIDER);
                }
                else
                {
                    Logger.Warn($"Setup Presistent Data Failed (zipFile != null)");
                }
            }
            else
            {
                Logger.Warn($"Setup Presistent Data Failed (data != null)");
            }
        }

        /// <summary>
        /// Resolves the entry against baseDir and checks that the result still lies under it. A
        /// trailing separator is added first, so a base of '/data' does not accept '/database/x'.
        /// For example, base '/data' with entry 'a/../../etc/x' gives '/etc/x', which fails the
        /// prefix test. An empty base stands for the current directory, and the comparison is
        /// ordinal.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string entryName)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            var fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }

        void InitManifest(ManifestVO<ManifestFileVO> manifest, Promise initPromise)
        {
            this.manifestFiles = manifest.files;
            this.manifestFilesMap = GameDataParseUtil.CreateKeyedData<ManifestFileVO>(this.manifestFiles, (item) => { return item.key; });

            // Null means the zip setup has not supplied a missing list, so the disk is scanned.
            if (this.filesMissing == null)
            {
                Dictionary<string, List<string>> streamingHashDataOnDisk;
                // Android is left out because its streaming assets sit inside the app package,
                // where Directory and File calls can't see them; GetManifestData requests them
                // through the fetcher instead.
                if (ApplicationUtil.platform != UnityEngine.RuntimePlatform.Android && Directory.Exists(GameDataFetcher.streamingAssetsDataDirPath))
                {
                    var tempList = FileUtil.GetFilesRecursive(GameDataFetcher.streamingAssetsDataDirPath).Where(file => file.ToLower().EndsWith(GameDataFetcher.dataExtensions)).ToList();
                    // Keys are file names without extension, so an entry counts as present when a
                    // file named after its hash exists in any subfolder.
                    streamingHashDataOnDisk = ManifestFileDataProvider.CreateFileDict(tempList);
                    localStreamingAssetsFiles = this.manifestFiles.Where(file => streamingHashDataOnDisk.ContainsKey(file.hash)).ToList();
                }
                else
                {
                    streamingHashDataOnDisk = new Dictionary<string, List<string>>();
                    localStreamingAssetsFiles = new List<ManifestFileVO>();
                }

                Dictionary<string, List<string>> persistentHashDataOnDisk;
                if (Directory.Exists(GameDataFetcher.persistentDataDirPath))
                {
                    var persistentFilesTemp = FileUtil.GetFilesRecursive(GameDataFetcher.persistentDataDirPath).Where(file => file.ToLower().EndsWith(GameDataFetcher.dataExtensions)).ToList();
                    persistentHashDataOnDisk = ManifestFileDataProvider.CreateFileDict(persistentFilesTemp);
                    localPersistentDataFiles = this.manifestFiles.Where(file => persistentHashDataOnDisk.ContainsKey(file.hash)).ToList();
                }
                else
                {
                    Directory.CreateDirectory(GameDataFetcher.persistentDataDirPath);
                    persistentHashDataOnDisk = new Dictionary<string, List<string>>();
                    localPersistentDataFiles = new List<ManifestFileVO>();
                }
                // An entry is missing only when its hash is in neither folder; a hash found only
                // in streaming assets is not downloaded.
                this.filesMissing = this.manifestFiles.Where(file => !streamingHashDataOnDisk.ContainsKey(file.hash) && !persistentHashDataOnDisk.ContainsKey(file.hash)).ToList();
            }

            // Each path is the folder, '/', and the entry's outputPath. An entry found in both
            // folders ends up with the persistent path, because that loop runs second.
            foreach (var file in localStreamingAssetsFiles)
            {
                file.localPath = GameDataFetcher.streamingAssetsDataDirPath + "/" + file.outputPath;
            }

            foreach (var file in localPersistentDataFiles)
            {
                file.localPath = GameDataFetcher.persistentDataDirPath + "/" + file.outputPath;
            }

            Logger.Log("Files that need to be downloaded: " + filesMissing.Count, GameLoggerLevel.DATA_PROVIDER);

            int remoteFilesCount = filesMissing.Count;
            if (remoteFilesCount > 0)
            {
                // Counts successful downloads only. InitFinilize runs when the count reaches the
                // number of missing files, for example on the third success of three.
                int remoteFilesLocalCount = 0;

                foreach (var file in filesMissing)
                {
                    var manifestToDownload = file;
                    this.gameDataFetcher.DownloadData(file.path, (data) =>
                    {
                        if (data != null)
                        {
                            GameDataFetcher.StoreLocalDataFile(manifestToDownload, data, ".json");

                            remoteFilesLocalCount++;
                            if (remoteFilesLocalCount >= remoteFilesCount)
                            {
                                this.InitFinilize(initPromise);
                            }
                        }
                        else
                        {
                            // A failed download leaves the counter short, so InitFinilize is never
                            // reached and the promise ends in failure.
                            initPromise.ReportFail(new System.Exception("Data could not be downloaded and timed out." + file.path));
                            this.dataLoadTimedoutSignal.Dispatch();
                        }
                    });
                }
            }
            else
            {
                this.InitFinilize(initPromise);
            }
        }

        /// <summary>
        /// Drops the setup lists, so a later InitManifest call scans the disk again, and then
        /// resolves the init promise.
        /// </summary>
        private void InitFinilize(Promise initPromise)
        {
            this.localPersistentDataFiles = null;
            this.localStreamingAssetsFiles = null;
            this.filesMissing = null;
            initPromise.Dispatch();
        }

        /// <summary>
        /// Clears the loaded content of every entry, so the next GetManifestData call reloads it;
        /// preLoadedData is left as it is.
        /// </summary>
        public void ReleaseData()
        {
			foreach (var manifestFile in this.manifestFiles)
			{
                manifestFile.byteData = null;
                manifestFile.stringData = null;
            }
        }

        /// <summary>
        /// Fills byteData (zero format) or stringData (JSON) and sets supportedTypes to match. It
        /// tries, in order: preloaded zip bytes, the fetcher's stored zero and JSON files, a .zero
        /// file beside localPath, localPath itself, and then network requests. The promise resolves
        /// with the same entry object. Only a failed remote fetch reports failure and raises
        /// dataLoadTimedoutSignal.
        /// </summary>
        public Promise<ManifestFileVO> GetManifestData(ManifestFileVO file)
        {
            var p = new Promise<ManifestFileVO>();

            // This is localPath with its extension replaced, so 'dir/ab12.json' becomes
            // 'dir/ab12.zero'.
            var zeroFile = Path.ChangeExtension(file.localPath, ".zero");
            if (file.preLoadedData != null)
            {
                if (file.preDataFormatType == PreDataFormatType.bytes)
                {
                    file.byteData = file.preLoadedData;
                    file.supportedTypes = DataSerializerType.zero;
                    p.Dispatch(file);
                }
                else
                {
                    file.stringData = Encoding.Default.GetString(file.preLoadedData);
                    file.supportedTypes = DataSerializerType.json;
                    p.Dispatch(file);
                }

                // Preloaded bytes serve one call only; later calls fall through to the disk
                // checks.
                file.preLoadedData = null;
            }
            else if (GameDataFetcher.ExistLocalZeroFile(file))
            {
                file.byteData = GameDataFetcher.LoadLocalZeroFile(file);
                file.supportedTypes = DataSerializerType.zero;
                p.Dispatch(file);
            }
            else if (GameDataFetcher.ExistLocalJsonFile(file))
            {
                file.stringData = GameDataFetcher.LoadLocalJsonFile(file);
                file.supportedTypes = DataSerializerType.json;
                p.Dispatch(file);
            }
			else if (File.Exists(zeroFile))
			{
				file.byteData = File.ReadAllBytes(zeroFile);
                file.supportedTypes = DataSerializerType.zero;
                p.Dispatch(file);
            }
            else if(File.Exists(file.localPath))
            {
				file.stringData = File.ReadAllText(file.localPath);
                file.supportedTypes = DataSerializerType.json;
                p.Dispatch(file);
            }
            else if(ApplicationUtil.platform == RuntimePlatform.Android && !Application.isEditor)
            {
                gameDataFetcher.DownloadZeroAsBytes(zeroFile, true).Then((bytes) =>
                {
                    if (bytes == null)
                    {
                        gameDataFetcher.DownloadData(file.localPath, 1, true).Then((localData) =>
                        {
                            if(localData == null)
                            {
                                Logger.Log($"GetManifestData: Failed to load local file: " + file.key);
                                gameDataFetcher.DownloadData(file.path, 1, false).Then((remoteData) =>
                                {
                                    if (remoteData != null)
                                    {
                                        // Only content fetched from the remote path is cached
                                        // locally, always with a .json extension.
                                        GameDataFetcher.StoreLocalDataFile(file, remoteData, ".json");
                                        file.stringData = remoteData;
                                        file.supportedTypes = DataSerializerType.json;
                                        p.Dispatch(file);
                                    }
                                    else
                                    {
                                        p.ReportFail(new System.Exception("Data could not be downloaded and timed out." + file.path));
                                        this.dataLoadTimedoutSignal.Dispatch();
                                    }
                                });
                            }
                            else
                            {
                                file.stringData = localData;
                                file.supportedTypes = DataSerializerType.json;
                                p.Dispatch(file);
                            }
                        });
                    }
                    else
                    {
                        file.byteData = bytes;
                        file.supportedTypes = DataSerializerType.zero;
                        p.Dispatch(file);
                    }
                });
            }
            else
            {
                gameDataFetcher.DownloadZeroAsBytes(zeroFile, true).Then((bytes) =>
                {
                    if(bytes == null)
                    {
                        gameDataFetcher.DownloadData(file.path, 1, false).Then((data) =>
                        {
                            if(data != null)
                            {
                                GameDataFetcher.StoreLocalDataFile(file, data, ".json");
                                file.stringData = data;
                                file.supportedTypes = DataSerializerType.json;
                                p.Dispatch(file);
                            }
                            else
                            {
                                p.ReportFail(new System.Exception("Data could not be downloaded and timed out." + file.path));
                                this.dataLoadTimedoutSignal.Dispatch();
                            }
                        });
                    }
                    else
                    {
                        file.byteData = bytes;
                        file.supportedTypes = DataSerializerType.zero;
                        p.Dispatch(file);
                    }
                });
            }

            return p;
        }
		/// <summary>
		/// Resolves with stringData only; for an entry loaded as zero bytes, this call does not
		/// fill stringData. If no key matches, p has already failed and is returned as is.
		/// </summary>
		public Promise<string> GetFileData(string dataId)
		{
			var p = new Promise<string>();
            var file = this.GetManifestFileVO(p, dataId);
            if (file == null)
            {
                return p;
            }
            GetManifestData(file).Then((fileVO) => {
                p.Dispatch(fileVO.stringData);
            });
            return p;
		}
        /// <summary>
        /// Resolves with the entry itself, so callers can read either byteData or stringData.
        /// </summary>
        public Promise<ManifestFileVO> GetFileManifestData(string dataId)
        {
            var p = new Promise<ManifestFileVO>();
            var file = this.GetManifestFileVO(p, dataId);
            if (file == null)
            {
                return p;
            }
            GetManifestData(file).Then((data)=>
            {
                p.Dispatch(file);
            });
            return p;
        }
        /// <summary>
        /// Builds id.version.variation from the highest version listed for the id and the
        /// configured variation. For example, id 'units' with versions 2 and 3 and variation 'b'
        /// gives 'units.3.b'; if that key is absent, 'units.3.a' is tried instead. The version is
        /// taken across all variations, so a variation that lacks the newest version falls back to
        /// the default, not to an older version of itself.
        /// </summary>
        ManifestFileVO GetManifestFileVO(IPromise p, string dataId)
        {
            int version = this.GetLatestVersion(dataId);
            string variation = DEFAULT_VARIATION;
            if (GameProperties.dataVariations != null && GameProperties.dataVariations.ContainsKey(dataId))
            {
                variation = GameProperties.dataVariations[dataId];
            }

            string key = string.Join(".", dataId, version.ToString(), variation);
            if (!this.manifestFilesMap.ContainsKey(key) && variation != DEFAULT_VARIATION)
            {
                Logger.Warn($"Variation {variation} not found for {dataId}. Falling back to default.");
                variation = DEFAULT_VARIATION;
                key = string.Join(".", dataId, version.ToString(), variation);
            }

            if (!this.manifestFilesMap.ContainsKey(key))
            {
                // No file is returned after the promise reports the failure.
                p.ReportFail(new KeyNotFoundException("Manifest does not contain data for : " + key));
                return null;
            }

            return this.manifestFilesMap[key];
        }

        /// <summary>
        /// Takes every entry whose path matches dataId read as an unanchored regular expression,
        /// with '*' widened to '.*', and keeps one entry per id. Other characters keep their regex
        /// meaning: 'units*' matches any path containing 'units', and '.' matches any character.
        /// </summary>
        public List<ManifestFileVO> GetManifests(string dataId)
        {
            var currentFiles = new Dictionary<string, ManifestFileVO>();

            var regexString = dataId.Replace($"*", ".*");
            foreach(var file in this.manifestFiles)
            {
                if (!Regex.IsMatch(file.path, regexString))
                {
                    continue;
                }

                ManifestFileVO existingFile;
                if (currentFiles.TryGetValue(file.id, out existingFile))
                {
                    //Highest Version wins, in the event of version being the same the highest string variation wins
                    if (file.version > existingFile.version)
                    {
                        currentFiles[file.id] = file;
                    }
                    else if (file.version == existingFile.version)
                    {
                        // Only the first character of the variation is compared, and an empty or
                        // null variation counts as 0. At an equal version, 'b' therefore replaces
                        // 'a', while 'ab' ties with 'a' and the earlier entry stays.
                        var incomingVar = string.IsNullOrEmpty(file.variation) ? 0 : file.variation[0];
                        var existingVar = string.IsNullOrEmpty(existingFile.variation) ? 0 : existingFile.variation[0];

                        if (incomingVar > existingVar)
                        {
                            currentFiles[file.id] = file;
                        }
                    }
                }
                else
                {
                    currentFiles[file.id] = file;
                }
            }

            return currentFiles.Values.ToList();
        }

        /// <summary>
        /// Groups file paths by their name without extension, which is the entry hash; for example,
        /// 'x/ab12.json' and 'y/ab12.zero' both go under 'ab12'.
        /// </summary>
        public static Dictionary<string, List<string>> CreateFileDict(List<string> files)
        {
            var dict = new Dictionary<string, List<string>>();

            foreach (var file in files)
            {
                var hash = Path.GetFileNameWithoutExtension(file);

                if (dict.ContainsKey(hash))
                {
                    dict[hash].Push(file);
                }
                else
                {
                    var values = new List<string>();
                    values.Push(file);
                    dict.Add(hash, values);
                }
            }

            return dict;
        }

        /// <summary>
        /// Takes the highest version among keys that begin with dataId followed by '.'; keys
        /// 'units.2.a' and 'units.3.b' give 3. Aggregate has no seed here, so an id with no
        /// matching key throws InvalidOperationException.
        /// </summary>
        int GetLatestVersion(string dataId)
		{
            return this.manifestFilesMap
                        .Where(kvp => kvp.Key.StartsWith(dataId + "."))
                        .Select(k => k.Value.version)
                        .Aggregate(Math.Max);
		}
    }
}
