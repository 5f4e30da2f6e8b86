using RalveZa.BundlePipeline;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A texture of the generic library, such as a map's or an icon.
    /// </summary>
    public class GenericTextureBundle : AbstractTextureBundle
    {
        class Loader : BundleAssetLoader<GenericTextureBundle>
        {
            public Loader() : base("texture", (asset, bundle) => new GenericTextureBundle { texture = asset as Texture2D }) { }
        }
    }
}
