using System.Collections.Generic;

namespace RalveZa.TriggerSystem.Impl
{
    /// <summary>
    /// Values the actions of a trigger leave for later actions and other triggers. A trigger's own
    /// bank falls back on the global bank that every trigger shares.
    /// </summary>
    public class DataBank
    {
        private readonly DataBank globalDataBank;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public DataBank(DataBank globalDataBank = null)
        {
            this.globalDataBank = globalDataBank;
        }

        /// <summary>
        /// isGlobal stores the value in the shared bank, where every trigger reads it.
        /// </summary>
        public void SetValue(string key, object value, bool isGlobal = false)
        {
            if (isGlobal && globalDataBank != null)
            {
                globalDataBank.SetValue(key, value);
                return;
            }

            values[key] = value;
        }

        /// <summary>
        /// Throws KeyNotFoundException when neither bank holds the key.
        /// </summary>
        public T GetValue<T>(string key)
        {
            object value;
            if (values.TryGetValue(key, out value))
            {
                return (T)value;
            }

            if (globalDataBank != null)
            {
                return globalDataBank.GetValue<T>(key);
            }

            throw new KeyNotFoundException("No data bank value '" + key + "'");
        }
    }
}
