/*
 * Sets up triggers from separate arguments, namely trigger and action containers, script list,
 * group name and data loader, or from a single TriggerInitializerVO.
 */
using System.Collections.Generic;
using RalveZa.TriggerSystem.Impl;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl
{
    public interface ITriggerInitializer
    {
        void InitializeTriggers(GameObject triggerContainer, GameObject actionContainer, List<TriggerScriptInfo> triggerScripts, string triggerGroupName, ITriggerDataLoader triggerDataLoader);

        void InitializeTriggers(TriggerInitializerVO triggerInitializerVO);
    }
}
