using RalveZa.BundlePipeline;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// An effect's prefab from a bundle, with the bundle, which a caller that loads with
    /// skipUnload unloads itself.
    /// </summary>
    public class FXPrefabBundle
    {
        public GameObject prefab;
        public AssetBundle assetBundle;

        class Loader : BundleAssetLoader<FXPrefabBundle>
        {
            public Loader() : base("fx_prefab", (asset, bundle) => new FXPrefabBundle { prefab = asset as GameObject, assetBundle = bundle }) { }
        }
    }
}
