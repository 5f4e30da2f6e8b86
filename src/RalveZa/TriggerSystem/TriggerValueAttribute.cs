using System;

namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// Marks a class that a script can name by id; the value creator registers every class that
    /// carries it, actions included.
    /// </summary>
    public class TriggerValueAttribute : Attribute, INamedAttribute
    {
        public TriggerValueAttribute(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }
}
