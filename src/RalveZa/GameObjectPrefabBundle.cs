/*
 * Wraps a prefab loaded through BundleAssetLoader under "prefab" and, unlike FXPrefabBundle, keeps
 * no reference to the bundle.
 */
using RalveZa.BundlePipeline;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A prefab from a bundle.
    /// </summary>
    public class GameObjectPrefabBundle
    {
        public GameObject prefab;

        class Loader : BundleAssetLoader<GameObjectPrefabBundle>
        {
            public Loader() : base("prefab", (asset, bundle) => new GameObjectPrefabBundle { prefab = asset as GameObject }) { }
        }
    }
}
