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
    }
}
