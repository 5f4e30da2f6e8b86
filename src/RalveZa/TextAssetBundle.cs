using RalveZa.BundlePipeline;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A text file from a bundle, such as a data table.
    /// </summary>
    public class TextAssetBundle
    {
        public TextAsset textAsset;

        class Loader : BundleAssetLoader<TextAssetBundle>
        {
            public Loader() : base("text", (asset, bundle) => new TextAssetBundle { textAsset = asset as TextAsset }) { }
        }
    }
}
