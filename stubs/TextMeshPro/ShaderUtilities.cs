// Stand-in for TextMesh Pro's ShaderUtilities: the ids of the mask properties of its shaders, which
// the engine stand-in's materials take by name.
namespace TMPro
{
    public static class ShaderUtilities
    {
        public static readonly string ID_MaskCoord = "_MaskCoord";
        public static readonly string ID_MaskSoftnessX = "_MaskSoftnessX";
        public static readonly string ID_MaskSoftnessY = "_MaskSoftnessY";
    }
}
