using System.Collections.Generic;
using System.Linq;
using RalveZa.BundlePipeline;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The shaders the match's materials use, from one bundle.
    /// </summary>
    public class ShaderLibraryBundle
    {
        public List<Shader> shaders;

        class Loader : BundleAssetLoader<ShaderLibraryBundle>
        {
            public Loader() : base("shader_library", (asset, bundle) => new ShaderLibraryBundle { shaders = bundle.LoadAssetWithSubAssets(asset.name).OfType<Shader>().ToList() }) { }
        }
    }
}
