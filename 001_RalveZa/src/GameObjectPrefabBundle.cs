using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A prefab from a bundle.
    /// </summary>
    public class GameObjectPrefabBundle
    {
        public GameObject prefab;
    }
}
