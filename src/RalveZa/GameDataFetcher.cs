/*
 * Finds, downloads, parses and caches game data files and the manifest that lists them. A manifest
 * comes from the streaming assets folder when local data is on, from pre-downloaded strings held
 * in static fields, or from an environment file that points to the manifest, which is then cached
 * under the persistent data folder. Downloads run as coroutines through the injected executor and
 * pass the text or bytes, or null on error, to a callback or a promise. Static helpers check, read
 * and write per-file copies in the persistent or streaming data folders, swapping the extension
 * between .json and .zero, and convert between JSON, ZeroFormatter bytes and Base64 text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using strange.extensions.promise.impl;
using RalveZa;
using RalveZa.BattleCore;
using UniRx;
using UnityEngine;
using ZeroFormatter;
using Logger = RalveZa.Logger;

namespace RalveZa
{
	public class GameDataFetcher : IGameDataFetcher
	{
		public const string environment = "client";
		public const string environmentsDirName = "environments";
		public const string manifestsDirName = "manifests";
		public const string dataDirName = "data";
		public static readonly string[] dataExtensions = { "json", "csv", "properties" };
		/// <summary>
		/// Built once when the type is first used, from the engine's folders at that moment.
		/// </summary>
		public static readonly string streamingAssetsManifestsDirPath = streamingAssetsPath + "/" + manifestsDirName;
		public static readonly string streamingAssetsManifestPath = streamingAssetsManifestsDirPath + "/" + environment + ".json";
		public static readonly string streamingAssetsDataDirPath = streamingAssetsPath + "/" + dataDirName;
		public static readonly string persistentDataDirPath = Application.persistentDataPath + "/" + dataDirName;
		/// <summary>
		/// Set from outside before GetManifest runs; GetManifest clears preDlDataManifest and
		/// preDlDataManifestFile after parsing them, so a later call goes to the next source.
		/// </summary>
		public static string preDlDataManifestFile = null;
		public static string preDlDataManifest = null;
		public static string preDlBundleManifest = null;
		public static string preDlConfigData = null;
		/// <summary>
		/// The engine's streaming assets folder, which the File calls on paths built from it read
		/// and write.
		/// </summary>
		public static string streamingAssetsPath { get { return Application.streamingAssetsPath; } }
		/// <summary>
		/// A non-empty dataManifestUrl wins; otherwise, with branch "main" and version "3", the
		/// result is dataBaseUrl + "environments/main/client-3.json", so any separator after the
		/// base must be part of dataBaseUrl.
		/// </summary>
		public static string remoteEnvironmentPath
		{
			get
			{
				string manifestUrl = GameProperties.dataManifestUrl;
				return !string.IsNullOrEmpty(manifestUrl) ? manifestUrl : GameProperties.dataBaseUrl + environmentsDirName + "/" + GameProperties.dataBranch + "/" + environment + "-" + GameProperties.dataEnvironmentVersion + ".json";
			}
		}
		[Inject] public IOperationExecutor executor { get; set; }
		[Inject] public INetworkService networkService { get; set; }

		/// <summary>
		/// Static, so download numbers in the log run across all instances and let each Success or
		/// Error line be matched to its request.
		/// </summary>
		private static int counter = 0;
		public GameDataFetcher()
		{
		}

		/// <summary>
		/// Sources are tried in order: local file, full pre-downloaded manifest, pre-downloaded
		/// pointer to the manifest, then the remote environment file. A parse error in a
		/// pre-downloaded string is logged and falls through to the next source.
		/// </summary>
		public void GetManifest(Action<ManifestVO<ManifestFileVO>> callback)
		{
			if (GameProperties.dataUseLocal)
			{
				if (File.Exists(streamingAssetsManifestPath))
					LoadFile<ManifestVO<ManifestFileVO>>(streamingAssetsManifestPath, callback);
				else
					throw new Exception("Could not load local manifest");
				// Local mode never falls back to the network, even when the file is missing.
				return;
			}

			// Pre-downloaded
			if (preDlDataManifest != null)
			{
				try
				{
					var result = JsonConvert.DeserializeObject<ManifestVO<ManifestFileVO>>(preDlDataManifest);
					// Cleared before the callback so a re-entrant call cannot reuse it.
					preDlDataManifest = null;
					callback(result);
					return;
				}
				catch (Exception e)
				{
					Logger.Error("Corrupted data manifest from STP response, try to dl new file!");
				}
			}

			// Pre-downloaded 
			if (preDlDataManifestFile != null)
			{
				try
				{
					var manifestFile = JsonConvert.DeserializeObject<ManifestFileVO>(preDlDataManifestFile);
					preDlDataManifestFile = null;
					DownloadManifest(manifestFile, callback);
					return;
				}
				catch (Exception e)
				{
					Logger.Error("Corrupted data manifest file from STP response, try to dl new file!");
				}
			}
			// The environment file holds the manifest's remote path and its cache output path.
			DownloadFile<ManifestFileVO>(remoteEnvironmentPath, manifestFile => {
				DownloadManifest(manifestFile, callback);
			});
		}
		/// <summary>
		/// A cached copy at outputPath under the persistent folder is used as is. Otherwise the
		/// manifest is downloaded and its raw text written there before parsing, so later calls
		/// read it from disk.
		/// </summary>
		private void DownloadManifest(ManifestFileVO manifestFile, Action<ManifestVO<ManifestFileVO>> callback)
		{
			if (File.Exists(persistentDataDirPath + "/" + manifestFile.outputPath))
			{
				LoadFile<ManifestVO<ManifestFileVO>>(persistentDataDirPath + "/" + manifestFile.outputPath, callback);
				return;
			}
			DownloadFile<ManifestVO<ManifestFileVO>>(manifestFile.path, callback, (callData) => {
				StoreLocalDataFile(manifestFile, callData);
			});
		}
		/// <summary>
		/// Reads the whole file synchronously; a missing file throws to the caller instead of
		/// reaching the callback.
		/// </summary>
		public static void LoadFileStatic<T>(string path, Action<T> callback)
		{
			ParseData<T>(File.ReadAllText(path)).Then(callback);
		}
		public void LoadFile<T>(string path, Action<T> callback)
		{
			ParseData<T>(File.ReadAllText(path)).Then(callback);
		}
		/// <summary>
		/// postDownload gets the raw text before parsing, so a store hook writes exactly what was
		/// received even if parsing then throws.
		/// </summary>
		public void DownloadFile<T>(string path, Action<T> callback, Action<string> postDownload = null)
		{
			DownloadData(path, -1).Then((string rawData) => {
				if (postDownload != null) postDownload(rawData);
				ParseData<T>(rawData).Then(callback);
			});
		}
		/// <summary>
		/// With useLocal the path is used unchanged; otherwise a relative path such as
		/// "data/units.json" becomes dataBaseUrl + "data/units.json" and an absolute URL is kept.
		/// </summary>
		public void DownloadData(string path, Action<string> callback, int retry = -1, bool useLocal = false)
		{
			string url = path;
			if (useLocal) url = GetLocalUrl(path);
			else if (!IsAbsoluteUrl(path)) url = GameProperties.dataBaseUrl + path;

			executor.Execute(Download(url, callback, retry));
		}
		public void DownloadZeroDataAsBytes(string path, Action<string> callback, int retry = -1, bool useLocal = false)
		{
			string url = path;
			if (useLocal) url = GetLocalUrl(path);
			else if (!IsAbsoluteUrl(path)) url = GameProperties.dataBaseUrl + path;

			// Replaces the last extension, so ".../units.json" is fetched as ".../units.zero".
			url = Path.ChangeExtension(url, ".zero");

			executor.Execute(Download(url, callback, retry));
		}

		/// <summary>
		/// Unlike the callback overload, a missing local manifest fails the promise instead of
		/// throwing, and the pre-downloaded strings and the disk cache are not consulted.
		/// </summary>
		public Promise<ManifestVO<ManifestFileVO>> GetManifest()
		{
			Promise<ManifestVO<ManifestFileVO>> promise = new Promise<ManifestVO<ManifestFileVO>>();

			if (GameProperties.dataUseLocal)
			{
				if (File.Exists(streamingAssetsManifestPath))
				{
					LoadFile<ManifestVO<ManifestFileVO>>(streamingAssetsManifestPath).Then((file) => {
						promise.Dispatch(file);
					});
				}
				else
				{
					promise.ReportFail(new Exception("Could not load local manifest"));
				}
			}
			else
			{
				DownloadFile<ManifestFileVO>(remoteEnvironmentPath).Then((manifestFile) => {
					DownloadFile<ManifestVO<ManifestFileVO>>(manifestFile.path).Then((file) => {
						promise.Dispatch(file);
					});
                });
			}
			return promise;
		}
		public Promise<T> LoadFile<T>(string path)
		{
			string data = File.ReadAllText(path);
			return ParseData<T>(data);
		}
		/// <summary>
		/// Returns at once; the returned promise is dispatched with the parsed value once the
		/// download and parse finish.
		/// </summary>
		public Promise<T> DownloadFile<T>(string path)
		{
			Promise<T> downloadPromise = new Promise<T>();
			DownloadData(path).Then(
				(rawData) => {
					downloadPromise = ParseData<T>(rawData).Then(downloadPromise.Dispatch);
				}
			);

			return downloadPromise;
		}

		public Promise<string> DownloadData(string path, int retry = -1, bool useLocal = false)
		{
			Promise<string> promise = new Promise<string>();

			string url = path;
			if (useLocal) url = GetLocalUrl(path);
			else if (!IsAbsoluteUrl(path)) url = GameProperties.dataBaseUrl + path;
			executor.Execute(Download(url, promise.Dispatch, retry));
			return promise;
		}

		/// <summary>
		/// Passing promise.Dispatch, which takes byte[], selects the byte overload of Download.
		/// </summary>
		public Promise<byte[]> DownloadByteArray(string path, int retry = -1, bool useLocal = false)
		{
			Promise<byte[]> promise = new Promise<byte[]>();
			string url = path;
			if (useLocal) url = GetLocalUrl(path);
			else if (!IsAbsoluteUrl(path)) url = GameProperties.dataBaseUrl + path;
			executor.Execute(Download(url, promise.Dispatch, retry));
			return promise;
		}

		/// <summary>
		/// Fetched through ObservableWWW with no retry count, unlike the other download methods.
		/// </summary>
		public Promise<byte[]> DownloadZeroAsBytes(string path, bool useLocal = false)
		{
			Promise<byte[]> promise = new Promise<byte[]>();

			string url = path;
			if (useLocal) url = GetLocalUrl(path);
			else if (!IsAbsoluteUrl(path)) url = GameProperties.dataBaseUrl + path; 

			url = Path.ChangeExtension(url, ".zero");

			executor.Execute(DownloadAsBytes(url, promise.Dispatch));
			return promise;
		}

		/// <summary>
		/// Deserializes synchronously and dispatches before returning, so the promise is already
		/// resolved when the caller attaches Then; bad JSON throws from this call rather than
		/// failing the promise.
		/// </summary>
		public static Promise<T> ParseData<T>(string rawData)
		{
			Promise<T> promise = new Promise<T>();
			T data = JsonConvert.DeserializeObject<T>(rawData);
			promise.Dispatch(data);
			return promise;
		}

		/// <summary>
		/// ZERO reads byteData and JSON reads stringData; any other type returns a promise that is
		/// never dispatched.
		/// </summary>
		public static Promise<T> DeserializeData<T>(ManifestFileVO manifestFileVO)
		{
			Promise<T> promise = new Promise<T>();

			if (manifestFileVO.supportedTypes == DataSerializerType.ZERO)
			{
				promise = DeserializeZeroData<T>(manifestFileVO.byteData);
			}
			else if (manifestFileVO.supportedTypes == DataSerializerType.JSON)
			{
				promise = DeserializeData<T>(manifestFileVO.stringData, ".json");
			}

			return promise;
		}
		/// <summary>
		/// The extension needs its leading dot. ".zero" text is Base64 of ZeroFormatter bytes, the
		/// form SerializeData produces; any other extension leaves the promise undispatched.
		/// </summary>
		public static Promise<T> DeserializeData<T>(string data, string extension)
		{ 
			Promise<T> promise = new Promise<T>();

			if (extension == ".json")
			{
				promise.Dispatch(JsonConvert.DeserializeObject<T>(data));
			}
			else if (extension == ".zero")
			{
				byte[] binary = Convert.FromBase64String(data);
				promise.Dispatch(ZeroFormatterSerializer.Deserialize<T>(binary));
			}

			return promise;
		}

		public static Promise<T> DeserializeZeroData<T>(byte[] byteData)
		{ 
			Promise<T> promise = new Promise<T>();
			promise.Dispatch(ZeroFormatterSerializer.Deserialize<T>(byteData));
			return promise;
		}

		/// <summary>
		/// Mirror of DeserializeData: ".zero" output is Base64 so binary data can travel as a
		/// string; other extensions never dispatch.
		/// </summary>
		public static Promise<string> SerializeData(object obj, string extension)
		{
			Promise<string> promise = new Promise<string>();

			if (extension == ".json")
			{
				promise.Dispatch(JsonConvert.SerializeObject(obj));
			}
			else if (extension == ".zero")
			{
				byte[] bytes = ZeroFormatterSerializer.Serialize(obj);
				promise.Dispatch(Convert.ToBase64String(bytes));
			}

			return promise;
		}

		/// <summary>
		/// Checks outputPath with its own extension, while the Json and Zero variants swap it
		/// first.
		/// </summary>
		public static bool ExistLocalDataFile(ManifestFileVO file)
		{
			string path = persistentDataDirPath + "/" + file.outputPath;
			return File.Exists(path);
		}
		public static bool ExistLocalJsonFile(ManifestFileVO file)
		{
			string path = persistentDataDirPath + "/" + file.outputPath;
			path = Path.ChangeExtension(path, ".json");
			return File.Exists(path);
		}
		public static bool ExistLocalZeroFile(ManifestFileVO file)
		{
			string path = persistentDataDirPath + "/" + file.outputPath;
			path = Path.ChangeExtension(path, ".zero");
			return File.Exists(path);
		}
		public static string LoadLocalJsonFile(ManifestFileVO file)
		{
			string path = persistentDataDirPath + "/" + file.outputPath;
			path = Path.ChangeExtension(path, ".json");

			return File.ReadAllText(path);
		}
		public static byte[] LoadLocalZeroFile(ManifestFileVO file)
		{
			string path = persistentDataDirPath + "/" + file.outputPath;
			path = Path.ChangeExtension(path, ".zero");

			return File.ReadAllBytes(path);
		}
		/// <summary>
		/// Makes one write attempt and logs a failure instead of throwing, so a lasting disk error
		/// leaves localPath unset.
		/// </summary>
		public static void StoreLocalDataFile(ManifestFileVO file, string data, string ext = ".json")
		{
			while (true)
			{
				try
				{
					string path = persistentDataDirPath + "/" + file.outputPath;
					path = Path.ChangeExtension(path, ext);
					var directoryName = Path.GetDirectoryName(path);
					if (!Directory.Exists(directoryName))
					{
						Directory.CreateDirectory(directoryName);
					}
					File.WriteAllText(path, data);

					file.localPath = path;
					break;
				}
				catch (Exception e)
				{
					Logger.Error(e.Message);
					break;
				}
			}
		}

		/// <summary>
		/// Unlike StoreLocalDataFile, this and the other byte and streaming writers let IO
		/// exceptions reach the caller, and localPath is set only after the write succeeds.
		/// </summary>
		public static void StoreStreamingDataBytes(ManifestFileVO file, byte[] data, string ext = ".zero")
		{
			string path = streamingAssetsDataDirPath + "/" + file.outputPath;
			path = Path.ChangeExtension(path, ext);
			var directoryName = Path.GetDirectoryName(path);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			File.WriteAllBytes(path, data);

			file.localPath = path;
		}

		public static void StoreLocalDataBytes(ManifestFileVO file, byte[] data, string ext = ".zero")
		{
			string path = persistentDataDirPath + "/" + file.outputPath;
			path = Path.ChangeExtension(path, ext);
			var directoryName = Path.GetDirectoryName(path);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			File.WriteAllBytes(path, data);

			file.localPath = path;
		}

		public static bool ExistStreamingDataFile(ManifestFileVO file)
		{
			string path = streamingAssetsDataDirPath + "/" + file.outputPath;
			return File.Exists(path);
		}
		public static bool ExistStreamingJsonFile(ManifestFileVO file)
		{
			string path = streamingAssetsDataDirPath + "/" + file.outputPath;
			path = Path.ChangeExtension(path, ".json");
			return File.Exists(path);
		}
		public static bool ExistStreamingZeroFile(ManifestFileVO file)
		{
			string path = streamingAssetsDataDirPath + "/" + file.outputPath;
			path = Path.ChangeExtension(path, ".zero");
			return File.Exists(path);
		}
		public static string LoadStreamingJsonFile(ManifestFileVO file)
		{
			string path = streamingAssetsDataDirPath + "/" + file.outputPath;
			path = Path.ChangeExtension(path, ".json");

			return File.ReadAllText(path);
		}
		public static byte[] LoadStreamingZeroFile(ManifestFileVO file)
		{
			string path = streamingAssetsDataDirPath + "/" + file.outputPath;
			path = Path.ChangeExtension(path, ".zero");

			return File.ReadAllBytes(path);
		}
		public static void StoreStreamingDataFile(ManifestFileVO file, string data, string ext = ".json")
		{
			string path = streamingAssetsDataDirPath + "/" + file.outputPath;
			path = Path.ChangeExtension(path, ext);
			var directoryName = Path.GetDirectoryName(path);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			File.WriteAllText(path, data);

			file.localPath = path;
		}

		private string GetLocalUrl(string path)
		{
			return path;
		}

		/// <summary>
		/// Relative strings such as "data/x.json" fail to parse as absolute, which is what makes
		/// the download methods prefix dataBaseUrl.
		/// </summary>
		public bool IsAbsoluteUrl(string url)
		{
			Uri uri;
			return Uri.TryCreate(url, UriKind.Absolute, out uri);
		}

		/// <summary>
		/// Takes its number before starting, so overlapping downloads get distinct numbers. On
		/// error the callback receives null, not a failure, so callers must handle null text.
		/// </summary>
		IEnumerator Download(string url, Action<string> callback, int retry = -1)
		{
			var nr = counter;
			counter++;

			yield return new WWWWrapper().Run(url, (www) => {
				if (www.error != null)
				{
					Logger.Error("Error Download (" + nr + "): " + url + "\n" + www.error);
					callback(null);
				}
				else
				{
					Logger.Log("Success Download (" + nr + "): " + url, GameLoggerLevel.DATA_PROVIDER);
					callback(www.text);
				}
			}, retry);
		}

		IEnumerator Download(string url, Action<byte[]> callback, int retry = -1)
		{
			var nr = counter;
			counter++;

			yield return new WWWWrapper().Run(url, (www) => {
				// This byte variant also treats a null response as an error.
				if (www == null || www.error != null)
				{
					Logger.Error("Error Download (" + nr + "): " + url + "\n" + (www == null ? "no response" : www.error));
					callback(null);
				}
				else
				{
					Logger.Log("Success Download (" + nr + "): " + url, GameLoggerLevel.DATA_PROVIDER);
					callback(www.bytes);
				}
			}, retry);
		}

		IEnumerator DownloadAsBytes(string url, Action<byte[]> callback)
		{
#pragma warning disable CS0618 // Type or member is obsolete
			Logger.Log(url, GameLoggerLevel.DATA_PROVIDER);
			var ie1 = ObservableWWW.GetAndGetBytes(url).ToYieldInstruction();
			yield return ie1;
			// An error, a null result and an empty array all pass null to the callback.
			if (ie1.HasError || ie1.Result == null || ie1.Result.Length == 0)
			{
				callback(null);
			}
			else
			{
				callback(ie1.Result);
			}
#pragma warning restore CS0618 // Type or member is obsolete
		}
	}
}
