// Stand-in for TextMesh Pro's ShaderUtilities: the ids of the mask properties of its shaders.
using UnityEngine;

namespace TMPro
{
    public static class ShaderUtilities
    {
        public static readonly int ID_MaskCoord = Shader.PropertyToID("_MaskCoord");
        public static readonly int ID_MaskSoftnessX = Shader.PropertyToID("_MaskSoftnessX");
        public static readonly int ID_MaskSoftnessY = Shader.PropertyToID("_MaskSoftnessY");
    }
}
