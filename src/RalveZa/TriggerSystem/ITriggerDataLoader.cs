using System.Collections.Generic;
using RalveZa.TriggerSystem.Impl;
using UnityEngine;

namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// Turns trigger scripts into trigger objects: the triggers under one container, their actions
    /// under the other.
    /// </summary>
    public interface ITriggerDataLoader
    {
        void Init(GameObject triggerContainer, GameObject actionContainer, List<TriggerScriptInfo> triggerScripts);

        /// <summary>
        /// Builds the triggers of the scripts given to Init; each trigger's own data bank falls
        /// back on the global one.
        /// </summary>
        List<SwfTrigger> LoadTriggers(DataBank globalDataBank);
    }
}
