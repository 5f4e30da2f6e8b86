using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa.BundlePipeline {
	/// <summary>
	/// Bundle loaders are responsible for caching their bundles and converting the raw UnityEngine.Object of the asset bundle into the correct loadertype.
	/// </summary>
	public abstract class BundleLoader {

        public abstract string assetType { get; }
        public abstract Type loaderType { get; }
        public abstract bool logErrorIfBundleIsNotFound { get; }
        public abstract bool unloadAllOnComplete { get; }
        public abstract bool isSynchronous { get; }

        public abstract string GetLocalAssetPath(RuntimeManifestBundle bundleInfo);
	    public abstract void SetAssetBundle(AssetBundle assetBundle);

        protected BundleLoader() {}

        //Cached Bundle loaders
	    private static List<BundleLoader> CachedBundleLoaders = null;

	    /// <summary>
	    /// Built once by reflection over every loaded assembly, and later calls return the same
	    /// list. Each concrete subclass is created by invoking its first constructor with no
	    /// arguments, so that constructor must take no parameters.
	    /// </summary>
	    public static List<BundleLoader> GetBundleLoaders() {
			if (CachedBundleLoaders == null) {
				var allAssemblies = AppDomain.CurrentDomain.GetAssemblies();
				var allTypes = allAssemblies.SelectMany(assembly => assembly.GetTypes());
				// Abstract classes are skipped because they cannot be instantiated.
				var bundleLoaderTypes = allTypes.Where(t => t.IsSubclassOf(typeof(BundleLoader)) && !t.IsAbstract && !t.IsInterface);
				CachedBundleLoaders = bundleLoaderTypes.Select(type => (BundleLoader) type.GetConstructors()[0].Invoke(null)).ToList();
			}
			return CachedBundleLoaders;
		}
    }
    
	/// <summary>
	/// Bundle loaders are responsible for caching their bundles and converting the raw UnityEngine.Object of the asset bundle into the correct loadertype.
	/// </summary>
	public abstract class BundleLoader<T> : BundleLoader where T : class {
	    /// <summary>
	    /// A static field in a generic class exists once per closed type, so all loaders with the
	    /// same T share one bundle and each SetAssetBundle call replaces it.
	    /// </summary>
	    protected static AssetBundle _assetBundle;

        public override Type loaderType { get { return typeof (T); } }
		public override bool unloadAllOnComplete { get { return false; } }
		public override bool isSynchronous { get { return false; } }
		public override bool logErrorIfBundleIsNotFound { get { return true; } }

		public override void SetAssetBundle(AssetBundle assetBundle) {
			_assetBundle = assetBundle;
		}

        public abstract void Load(RuntimeManifestBundle bundleInfo, UnityEngine.Object mainAsset, Action<string, T> onBundleLoaded);
	}
}
