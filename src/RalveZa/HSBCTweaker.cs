using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The scene's colour tweaks: hue, saturation, brightness and contrast, and the saturation the
    /// units take (UnitView).
    /// </summary>
    public class HSBCTweaker : MonoBehaviour
    {
        [Range(-1f, 1f)]
        public float UnitSaturation = 0f;
    }
}
