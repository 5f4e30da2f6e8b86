using RalveZa.BundlePipeline;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A UI prefab from a bundle.
    /// </summary>
    public class UIPrefabBundle
    {
        public GameObject prefab;

        class Loader : BundleAssetLoader<UIPrefabBundle>
        {
            public Loader() : base("ui_prefab", (asset, bundle) => new UIPrefabBundle { prefab = asset as GameObject }) { }
        }
    }
}
