/*
 * Loader pairs the key "unit_texture" with a factory that keeps the asset as a Texture2D; an asset
 * of any other type leaves texture null.
 */
using RalveZa.BundlePipeline;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A unit's texture.
    /// </summary>
    public class UnitTextureBundle : AbstractTextureBundle
    {
        class Loader : BundleAssetLoader<UnitTextureBundle>
        {
            public Loader() : base("unit_texture", (asset, bundle) => new UnitTextureBundle { texture = asset as Texture2D }) { }
        }
    }
}
