using System;

namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// Documents a data bank entry an action writes, for the trigger editor.
    /// </summary>
    public class TriggerDataBankAttribute : Attribute
    {
        public TriggerDataBankAttribute(string description, string key, bool isGlobal)
        {
        }
    }
}
