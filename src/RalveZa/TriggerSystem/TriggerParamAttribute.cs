using System;

namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// Documents which parameter slot a property of an action reads, for the trigger editor.
    /// </summary>
    public class TriggerParamAttribute : Attribute
    {
        public TriggerParamAttribute(int index, string name)
        {
        }
    }
}
