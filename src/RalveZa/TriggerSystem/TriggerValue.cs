using System.Collections.Generic;

namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// Typed base of the value providers: GetValue gives the value, GetParamValue reads the
    /// provider's own parameters.
    /// </summary>
    public abstract class TriggerValue<T> : ITriggerValue
    {
        protected TriggerParameters parameters;

        /// <summary>
        /// The constant given in the script, if any.
        /// </summary>
        protected object value;

        public void Init(List<ITriggerValue> parameters, object value)
        {
            this.parameters = new TriggerParameters(parameters);
            this.value = value;
        }

        public abstract T GetValue();

        object ITriggerValue.GetValue()
        {
            return GetValue();
        }

        protected TParam GetParamValue<TParam>(int index)
        {
            return parameters.GetParamValue<TParam>(index);
        }
    }
}
