namespace RalveZa.TriggerSystem.Impl
{
    /// <summary>
    /// One data bank entry, by key.
    /// </summary>
    public class DataBankValue
    {
        public string key;
        public object value;

        public DataBankValue(string key, object value)
        {
            this.key = key;
            this.value = value;
        }
    }
}
