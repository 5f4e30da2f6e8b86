/*
 * Asset bundle contract over a RuntimeManifest. After Init, isReady tells when loading is
 * possible. Bundles load by name through callbacks or a promise, and it can list the bundle names
 * that hold a given type.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using strange.extensions.promise.impl;
using RalveZa.BundlePipeline;

namespace RalveZa
{
		public interface IBundleService
    {
				bool isReady {
						get;
				}

				RuntimeManifest manifest {
						get;
				}
				   
				void Init (Action completeCallback);

				void ReloadFromCurrentManifest();

				void LoadBundle<T>(string name, bool skipUnload, Action<string, T> onBundleLoaded, Action<string> onLoadFailed = null) where T : class;

				/// <summary>
				/// The promise form keeps skipUnload and the optional failure callback, and
				/// resolves with the name and the asset.
				/// </summary>
				Promise<string, T> LoadBundle<T>(string name, bool skipUnload, Action<string> onLoadFailed = null) where T : class;

				string[] FindAllBundleNamesOfType<T>() where T : class;

				void StoreLatestManifest();
    }
}
