/*
 * Builds a Unity Color from float slots 0 to 3. Each slot is read again on every GetValue, so a
 * slot that another provider fills is evaluated at that moment.
 */
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// Value provider: a colour constant from its red, green, blue and alpha (0 to 1).
    /// </summary>
    [TriggerAction("Color", "Color", "Constant", "A colour from r, g, b, a.", "    colour ({0}, {1}, {2}, {3})")]
    public class ColorValueProvider : TriggerValue<Color>
    {
        /// <summary>
        /// A missing slot throws when GetValue runs. An int constant such as 1 is converted to 1f,
        /// and a null slot gives 0f.
        /// </summary>
        [TriggerParam(0, "R")] private float r { get { return GetParamValue<float>(0); } }
        [TriggerParam(1, "G")] private float g { get { return GetParamValue<float>(1); } }
        [TriggerParam(2, "B")] private float b { get { return GetParamValue<float>(2); } }
        [TriggerParam(3, "A")] private float a { get { return GetParamValue<float>(3); } }

        public override Color GetValue()
        {
            return new Color(r, g, b, a);
        }
    }
}
