using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A UI prefab from a bundle.
    /// </summary>
    public class UIPrefabBundle
    {
        public GameObject prefab;
    }
}
