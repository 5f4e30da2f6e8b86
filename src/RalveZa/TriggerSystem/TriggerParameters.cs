using System;
using System.Collections.Generic;

namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// The parameter values of one action or value provider, by slot index.
    /// </summary>
    public class TriggerParameters
    {
        private readonly List<ITriggerValue> values;

        public TriggerParameters(List<ITriggerValue> values)
        {
            this.values = values;
        }

        /// <summary>
        /// Reads the slot's value now, so a value provider answers with the current state. Throws
        /// when the slot is missing. Numbers convert to the asked number type and strings to the
        /// asked enum.
        /// </summary>
        public T GetParamValue<T>(int index)
        {
            object value = values[index].GetValue();

            if (value is T)
            {
                return (T)value;
            }

            if (value == null)
            {
                return default(T);
            }

            if (typeof(T).IsEnum)
            {
                return (T)Enum.Parse(typeof(T), value.ToString());
            }

            return (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
