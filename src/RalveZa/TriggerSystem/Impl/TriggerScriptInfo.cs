using System.Collections.Generic;

namespace RalveZa.TriggerSystem.Impl
{
    /// <summary>
    /// A trigger script to load, by id, with the data bank values its trigger starts with.
    /// </summary>
    public class TriggerScriptInfo
    {
        public string triggerId;
        public List<DataBankValue> initialDatabankValues;

        public TriggerScriptInfo(string triggerId, List<DataBankValue> initialDatabankValues = null)
        {
            this.triggerId = triggerId;
            this.initialDatabankValues = initialDatabankValues ?? new List<DataBankValue>();
        }
    }
}
