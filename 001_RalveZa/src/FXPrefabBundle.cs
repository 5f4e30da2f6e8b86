using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// An effect's prefab from a bundle. The bundle is kept, as effects may be loaded with skipUnload and
    /// unloaded later.
    /// </summary>
    public class FXPrefabBundle
    {
        public GameObject prefab;
        public AssetBundle assetBundle;
    }
}
