using System.Collections.Generic;
using RalveZa.TriggerSystem.Impl;

namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// The triggers of one loader: they are built when the group is activated, so the loader must
    /// have been given its scripts before.
    /// </summary>
    public class TriggerGroup : ITriggerGroup
    {
        private readonly string groupName;
        private readonly ITriggerDataLoader triggerDataLoader;

        public TriggerGroup(string groupName, ITriggerDataLoader triggerDataLoader)
        {
            this.groupName = groupName;
            this.triggerDataLoader = triggerDataLoader;
        }

        public void Activate(DataBank globalDataBank)
        {
            List<SwfTrigger> triggers = triggerDataLoader.LoadTriggers(globalDataBank);
            Logger.Log("Activating " + triggers.Count + " triggers of " + groupName, TriggerLoggerLevel.TriggerSystem);

            foreach (SwfTrigger trigger in triggers)
            {
                trigger.Activate();
            }
        }
    }
}
