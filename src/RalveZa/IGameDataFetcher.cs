using System;
using strange.extensions.promise.impl;
using RalveZa.BattleCore;

namespace RalveZa
{
		/// <summary>
		/// Fetches game data. Most operations come in both callback and promise forms.
		/// </summary>
		public interface IGameDataFetcher
		{

				/// <summary>
				/// Get the manifest from the server.
				/// </summary>
				/// <param name="callback">Callback.</param>
				void GetManifest(Action<ManifestVO<ManifestFileVO>> callback);

				/// <summary>
				/// Load the file from the specified path.
				/// </summary>
				/// <param name="path">Path.</param>
				/// <param name="callback">Callback.</param>
				void LoadFile<T>(string path, Action<T> callback);

				/// <summary>
				/// Download the file from the server every time, ignore cache.
				/// </summary>
				/// <param name="path">Path.</param>
				/// <param name="callback">Callback.</param>
				void DownloadFile<T>(string path, Action<T> callback, Action<string> postDownload = null);


				/// <summary>
				/// retry defaults to -1, and useLocal defaults to false.
				/// </summary>
				void DownloadData(string path, Action<string> callback, int retry = -1, bool useLocal = false);

				/// <summary>
				/// The callback form takes a string callback for the byte download.
				/// </summary>
				void DownloadZeroDataAsBytes(string path, Action<string> callback, int retry = -1, bool useLocal = false);


				/// <summary>
				/// Reports whether the url is absolute.
				/// </summary>
				bool IsAbsoluteUrl(string url);


				////////////////////////////////////////////////////////////////////
				/// Promises
				///

				Promise<ManifestVO<ManifestFileVO>> GetManifest();

				/// <summary>
				/// The promise form of LoadFile.
				/// </summary>
				Promise<T> LoadFile<T>(string path);

				/// <summary>
				/// The promise form of DownloadFile.
				/// </summary>
				Promise<T> DownloadFile<T>(string path);

				/// <summary>
				/// retry defaults to -1, and useLocal defaults to false.
				/// </summary>
				Promise<string> DownloadData(string path, int retry = -1, bool useLocal = false);

				/// <summary>
				/// retry defaults to -1, and useLocal defaults to false.
				/// </summary>
				Promise<byte[]> DownloadByteArray(string path, int retry = -1, bool useLocal = false);

				/// <summary>
				/// This one has no retry parameter.
				/// </summary>
				Promise<byte[]> DownloadZeroAsBytes(string path, bool useLocal = false);

		}
}
