using RalveZa.BundlePipeline;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A map's prefab from a bundle.
    /// </summary>
    public class MapPrefabBundle
    {
        public GameObject prefab;

        class Loader : BundleAssetLoader<MapPrefabBundle>
        {
            public Loader() : base("map_prefab", (asset, bundle) => new MapPrefabBundle { prefab = asset as GameObject }) { }
        }
    }
}
