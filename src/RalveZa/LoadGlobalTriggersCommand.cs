/*
 * Sets up the trigger system for triggers that apply across the whole game. It first initializes
 * the trigger service, then creates a "trigger.data" object under the main context view with two
 * child containers, one for triggers and one for actions. It turns each global trigger id from the
 * data provider into a TriggerScriptInfo and passes them, with both containers and the loader, to
 * the service's ITriggerInitializer side. There is no Retain, so the command finishes when Execute
 * returns.
 */
using strange.extensions.command.impl;
using RalveZa.TriggerSystem;
using UnityEngine;

using System.Collections.Generic;
using RalveZa.TriggerSystem.Impl;

namespace RalveZa
{
    public class LoadGlobalTriggersCommand : Command
    {
        //
        // properties
        //

        [Inject(GameSceneInjection.MAIN_CONTEXT_VIEW)] public GameObject mainContextView { get; set; }
        [Inject] public ITriggerService triggerService { get; set; }
        [Inject] public ITriggerDataProvider triggerDataProvider { get; set; }
        [Inject] public ITriggerDataLoader triggerDataLoader { get; set; }

        public override void Execute()
        {
            Logger.Log("LoadGlobalTriggersCommand", GameLoggerLevel.COMMANDS);

            // The service is initialized before any triggers are handed to it.
            triggerService.Init();

            GameObject globalTriggersHolder = GameObjectUtil.AddChild(mainContextView, new GameObject("trigger.data")).gameObject;
            GameObject triggerContainer = GameObjectUtil.AddChild(globalTriggersHolder, new GameObject("triggerContainer")).gameObject;
            GameObject actionsContainer = GameObjectUtil.AddChild(globalTriggersHolder, new GameObject("actionsContainer")).gameObject;

            // convert to global triggers
            List<TriggerScriptInfo> bootstrapTriggers = triggerDataProvider.GetTriggersOfType(TriggerType.GLOBAL).
                ConvertAll(triggerId => new TriggerScriptInfo(triggerId));

            // ITriggerInitializer is a separate interface from ITriggerService, so the service is
            // cast to reach it. If the service does not implement it, the command throws instead
            // of quietly skipping the global triggers.
            ITriggerInitializer iTriggerInitializer = triggerService as ITriggerInitializer;
            if (iTriggerInitializer != null)
            {
                iTriggerInitializer.InitializeTriggers(triggerContainer, actionsContainer, bootstrapTriggers,
                    "GLOBAL_TRIGGERS", triggerDataLoader);
            }
            else { throw new System.Exception("ITriggerInitializer is not implemented in TriggerService, this will cause all sort of trigger issues!"); }
        }
    }
}
