using System.Collections.Generic;
using RalveZa.TriggerSystem;

namespace RalveZa
{
    /// <summary>
    /// One trigger script, as the trigger data holds it: its type (a TriggerType's typeId), the
    /// names of the events that start it (none: it starts when its group is activated), the
    /// conditions its If actions test, and its actions in order.
    /// </summary>
    public class SwfTriggerCollectionVO : IIdentifiable
    {
        public string type;
        public string name;
        public string description;
        public List<string> events;
        public TriggerValueVO[] conditions;
        public List<SwfTriggerActionVO> actions;

        public string id { get; set; }
    }
}
