using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The shaders the match's materials use, from one bundle.
    /// </summary>
    public class ShaderLibraryBundle
    {
        public List<Shader> shaders;
    }
}
