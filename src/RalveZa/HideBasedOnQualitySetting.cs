using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Marks an object that simple graphics hide (GraphicsOptionsService.SetSimpleGraphics).
    /// </summary>
    public class HideBasedOnQualitySetting : MonoBehaviour
    {
    }
}
