using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A unit's prefab from a bundle.
    /// </summary>
    public class UnitPrefabBundle
    {
        public GameObject prefab;
    }
}
