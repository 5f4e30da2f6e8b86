using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// Value provider: what an earlier action left in the data bank under a key (LAST_CREATED_UNIT,
    /// a counter), read from the bank of the action that reads it, else the global bank.
    /// </summary>
    [TriggerAction("DataBankValue", "Data bank value", "Data", "A value of the data bank.", "    data bank value ({0})")]
    public class DataBankEntryValueProvider : TriggerValue<object>
    {
        /// <summary>
        /// Set by the action whose parameter this is (TriggerAction.Init).
        /// </summary>
        public DataBank dataBank { get; set; }

        [TriggerParam(0, "Key")]
        private string key
        {
            get { return GetParamValue<string>(0); }
        }

        public override object GetValue()
        {
            return dataBank.GetValue<object>(key);
        }
    }
}
