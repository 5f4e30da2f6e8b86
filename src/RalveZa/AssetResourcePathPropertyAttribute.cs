using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Marks a string field that holds a resource path, so the inspector offers the assets with
    /// the given extension under folder. It changes nothing at run time.
    /// </summary>
    public class AssetResourcePathPropertyAttribute : PropertyAttribute
    {
        public readonly string folder;
        public readonly string extension;

        public AssetResourcePathPropertyAttribute(string folder, string extension)
        {
            this.folder = folder;
            this.extension = extension;
        }
    }
}
