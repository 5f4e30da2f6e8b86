// Stand-in for TextMesh Pro's world-space text (TMPro.TextMeshPro): a TMP_Text that holds the mask
// set on it.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
        public MaskingTypes maskType = MaskingTypes.MaskOff;
        public Vector4 maskCoords;
        public Vector2 maskSoftness;

        public void SetMask(MaskingTypes type, Vector4 coords, float softnessX, float softnessY)
        {
            maskType = type;
            maskCoords = coords;
            maskSoftness = new Vector2(softnessX, softnessY);
        }
    }
}
