using System.Collections.Generic;

namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// A value a trigger reads: a constant from the script or a provider computing it from its own
    /// parameters each time it is read.
    /// </summary>
    public interface ITriggerValue
    {
        void Init(List<ITriggerValue> parameters, object value);

        object GetValue();
    }
}
