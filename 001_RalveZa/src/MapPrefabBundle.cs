using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A map's prefab from a bundle.
    /// </summary>
    public class MapPrefabBundle
    {
        public GameObject prefab;
    }
}
