using System.Collections.Generic;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl
{
    /// <summary>
    /// The arguments of ITriggerInitializer.InitializeTriggers in one object.
    /// </summary>
    public class TriggerInitializerVO
    {
        public GameObject triggerContainer;
        public GameObject actionContainer;
        public List<TriggerScriptInfo> triggerScripts;
        public string triggerGroupName;
        public ITriggerDataLoader triggerDataLoader;
    }
}
