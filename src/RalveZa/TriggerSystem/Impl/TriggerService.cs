using System.Collections.Generic;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl
{
    /// <summary>
    /// Keeps the trigger groups (the global triggers, those of the current match) and the data bank
    /// they all share.
    /// </summary>
    public class TriggerService : ITriggerService, ITriggerInitializer
    {
        [Inject]
        public ITriggerValueCreator triggerValueCreator { get; set; }

        private readonly Dictionary<string, ITriggerGroup> triggerGroups = new Dictionary<string, ITriggerGroup>();
        private readonly DataBank globalDataBank = new DataBank();

        public void Init()
        {
            triggerValueCreator.Init();
        }

        /// <summary>
        /// A group added under a name already in use replaces the earlier one.
        /// </summary>
        public void AddTriggerGroup(string groupName, ITriggerGroup group)
        {
            triggerGroups[groupName] = group;
        }

        public void ActivateTriggers(string groupName)
        {
            triggerGroups[groupName].Activate(globalDataBank);
        }

        public void InitializeTriggers(GameObject triggerContainer, GameObject actionContainer, List<TriggerScriptInfo> triggerScripts, string triggerGroupName, ITriggerDataLoader triggerDataLoader)
        {
            triggerDataLoader.Init(triggerContainer, actionContainer, triggerScripts);
            AddTriggerGroup(triggerGroupName, new TriggerGroup(triggerGroupName, triggerDataLoader));
            ActivateTriggers(triggerGroupName);
        }

        public void InitializeTriggers(TriggerInitializerVO triggerInitializerVO)
        {
            InitializeTriggers(triggerInitializerVO.triggerContainer, triggerInitializerVO.actionContainer, triggerInitializerVO.triggerScripts,
                triggerInitializerVO.triggerGroupName, triggerInitializerVO.triggerDataLoader);
        }
    }
}
