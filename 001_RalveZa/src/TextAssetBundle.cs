using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A text file from a bundle, such as a data table.
    /// </summary>
    public class TextAssetBundle
    {
        public TextAsset textAsset;
    }
}
