using System;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Marks a field that references an asset, so the inspector offers the assets under folder
    /// whose file names match pattern and that carry a component of componentType. It changes
    /// nothing at run time.
    /// </summary>
    public class AssetSelectorAttribute : PropertyAttribute
    {
        public readonly string folder;
        public readonly string pattern;
        public readonly Type componentType;

        public AssetSelectorAttribute(string folder, string pattern, Type componentType)
        {
            this.folder = folder;
            this.pattern = pattern;
            this.componentType = componentType;
        }
    }
}
