/*
 * Builds a Unity Vector3 from float slots 0, 1 and 2, which are read again on every GetValue.
 */
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// Value provider: a three-component vector constant.
    /// </summary>
    [TriggerAction("Vector3", "Vector3", "Constant", "A vector from x, y, z.", "    ({0}, {1}, {2})")]
    public class Vector3ValueProvider : TriggerValue<Vector3>
    {
        [TriggerParam(0, "X")] private float x { get { return GetParamValue<float>(0); } }
        [TriggerParam(1, "Y")] private float y { get { return GetParamValue<float>(1); } }
        /// <summary>
        /// Slot 2 must exist, so a script that gives only x and y throws when GetValue reads z.
        /// </summary>
        [TriggerParam(2, "Z")] private float z { get { return GetParamValue<float>(2); } }

        public override Vector3 GetValue()
        {
            return new Vector3(x, y, z);
        }
    }
}
