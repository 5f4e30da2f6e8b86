using System;
using UnityEngine;

namespace RalveZa.BundlePipeline
{
    /// <summary>
    /// The loader of a bundle type whose bundles each hold one asset, named as the bundle in the
    /// manifest: it makes the bundle object from that asset and the bundle it came from. Each
    /// bundle type declares its own, with the manifest's assetType of its bundles.
    /// </summary>
    public abstract class BundleAssetLoader<T> : BundleLoader<T> where T : class
    {
        readonly string manifestAssetType;
        readonly Func<UnityEngine.Object, AssetBundle, T> create;

        protected BundleAssetLoader(string assetType, Func<UnityEngine.Object, AssetBundle, T> create)
        {
            manifestAssetType = assetType;
            this.create = create;
        }

        public override string assetType
        {
            get { return manifestAssetType; }
        }

        public override string GetLocalAssetPath(RuntimeManifestBundle bundleInfo)
        {
            return bundleInfo.name;
        }

        public override void Load(RuntimeManifestBundle bundleInfo, UnityEngine.Object mainAsset, Action<string, T> onBundleLoaded)
        {
            onBundleLoaded(bundleInfo.name, create(mainAsset, _assetBundle));
        }
    }
}
