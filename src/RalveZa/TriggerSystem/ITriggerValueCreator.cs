using System.Collections.Generic;

namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// Builds the trigger values of a script from their serialized form.
    /// </summary>
    public interface ITriggerValueCreator
    {
        /// <summary>
        /// Finds the value providers; call it before creating values.
        /// </summary>
        void Init();

        ITriggerValue CreateValue(TriggerValueVO valueVo);

        List<ITriggerValue> CreateValues(TriggerValueVO[] valueVos);
    }
}
