using System;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// Value provider: a type by its full name (a game type, such as a signal), or by its
    /// assembly-qualified name for another assembly's (a UnityEngine component); null when unknown.
    /// </summary>
    [TriggerAction("Type", "Type", "Constant", "A type by its name.", "    type ({0})")]
    public class TypeValueProvider : TriggerValue<Type>
    {
        [TriggerParam(0, "Name")]
        private string typeName
        {
            get { return GetParamValue<string>(0); }
        }

        public override Type GetValue()
        {
            return Type.GetType(typeName);
        }
    }
}
