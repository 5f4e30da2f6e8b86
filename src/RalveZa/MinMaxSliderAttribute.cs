using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Shows a Vector2 field in the inspector as a range (x the minimum, y the maximum) between
    /// min and max. It changes nothing at run time.
    /// </summary>
    public class MinMaxSliderAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public MinMaxSliderAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
