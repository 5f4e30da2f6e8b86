using RalveZa.BundlePipeline;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A unit's prefab from a bundle.
    /// </summary>
    public class UnitPrefabBundle
    {
        public GameObject prefab;

        class Loader : BundleAssetLoader<UnitPrefabBundle>
        {
            public Loader() : base("unit_prefab", (asset, bundle) => new UnitPrefabBundle { prefab = asset as GameObject }) { }
        }
    }
}
