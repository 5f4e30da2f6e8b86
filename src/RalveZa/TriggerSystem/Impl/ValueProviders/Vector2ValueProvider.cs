/*
 * Builds a Unity Vector2 from float slots 0 and 1, which are read again on every GetValue.
 */
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// Value provider: a two-component vector constant.
    /// </summary>
    [TriggerAction("Vector2", "Vector2", "Constant", "A vector from x, y.", "    ({0}, {1})")]
    public class Vector2ValueProvider : TriggerValue<Vector2>
    {
        /// <summary>
        /// An int constant such as 2 is converted to 2f, and a null slot gives 0f.
        /// </summary>
        [TriggerParam(0, "X")] private float x { get { return GetParamValue<float>(0); } }
        [TriggerParam(1, "Y")] private float y { get { return GetParamValue<float>(1); } }

        public override Vector2 GetValue()
        {
            return new Vector2(x, y);
        }
    }
}
