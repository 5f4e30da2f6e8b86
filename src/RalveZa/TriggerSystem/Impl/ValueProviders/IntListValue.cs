using System.Collections.Generic;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// A list of whole numbers from a trigger script.
    /// </summary>
    public class IntListValue : TriggerValue<List<int>>
    {
        public override List<int> GetValue()
        {
            return (List<int>)value;
        }
    }
}
