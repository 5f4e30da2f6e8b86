using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A named color kept as an asset, so widgets and palettes that share it change together.
    /// </summary>
    public class ColorSwatch : ScriptableObject
    {
        public Color color = Color.white;
    }
}
