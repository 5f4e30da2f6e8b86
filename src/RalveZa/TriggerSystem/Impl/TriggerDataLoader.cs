/*
 * Init stores the two containers and the script list, and LoadTriggers then looks up each script
 * in the data provider and builds it. Every trigger gets its own DataBank, seeded with the
 * script's initial values and falling back on the global bank. Its actions and their depths, its
 * events and its condition values are then handed to the SwfTrigger, so Init must be called before
 * LoadTriggers.
 */
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl
{
    /// <summary>
    /// Builds each script's trigger: an object under the trigger container holding the SwfTrigger,
    /// and one under the action container holding its actions, each an injected component given its
    /// parameter values.
    /// </summary>
    public class TriggerDataLoader : ITriggerDataLoader
    {
        [Inject]
        public ITriggerDataProvider triggerDataProvider { get; set; }

        [Inject]
        public ITriggerValueCreator triggerValueCreator { get; set; }

        [Inject(GameSceneInjection.INJECTION_BINDER)]
        public ICrossContextInjectionBinder injectionBinder { get; set; }

        /// <summary>
        /// Action types by the id their TriggerAction attribute gives, found once.
        /// </summary>
        private static Dictionary<string, Type> actionTypes;

        private GameObject triggerContainer;
        private GameObject actionContainer;
        private List<TriggerScriptInfo> triggerScripts;

        public void Init(GameObject triggerContainer, GameObject actionContainer, List<TriggerScriptInfo> triggerScripts)
        {
            this.triggerContainer = triggerContainer;
            this.actionContainer = actionContainer;
            this.triggerScripts = triggerScripts;
        }

        /// <summary>
        /// A script the data does not hold is logged and skipped; an unknown action id throws.
        /// </summary>
        public List<SwfTrigger> LoadTriggers(DataBank globalDataBank)
        {
            // The type table is static, so the first load on any instance fills it and later loads
            // share it.
            if (actionTypes == null)
            {
                actionTypes = AttributeUtil.GetAttributeDictionary<TriggerActionAttribute>();
            }

            List<SwfTrigger> triggers = new List<SwfTrigger>();
            foreach (TriggerScriptInfo scriptInfo in triggerScripts)
            {
                SwfTriggerCollectionVO script;
                if (!triggerDataProvider.TryGetValue(scriptInfo.triggerId, out script))
                {
                    Logger.Error("Could not find trigger script " + scriptInfo.triggerId);
                    continue;
                }

                triggers.Add(LoadTrigger(script, scriptInfo, globalDataBank));
            }

            return triggers;
        }

        private SwfTrigger LoadTrigger(SwfTriggerCollectionVO script, TriggerScriptInfo scriptInfo, DataBank globalDataBank)
        {
            // The initial values land in this trigger's own bank, because SetValue without
            // isGlobal writes locally.
            DataBank dataBank = new DataBank(globalDataBank);
            foreach (DataBankValue initialValue in scriptInfo.initialDatabankValues)
            {
                dataBank.SetValue(initialValue.key, initialValue.value);
            }

            GameObject actionHolder = GameObjectUtil.AddChild(actionContainer, new GameObject(script.id)).gameObject;
            List<TriggerAction> actions = new List<TriggerAction>();
            List<int> depths = new List<int>();
            // A script with no action list yields a trigger with no actions.
            List<SwfTriggerActionVO> actionVos = script.actions ?? new List<SwfTriggerActionVO>();
            for (int i = 0; i < actionVos.Count; i++)
            {
                SwfTriggerActionVO actionVo = actionVos[i];
                // All of a script's actions are components of one holder object, and each is
                // injected before Init receives its parameter values and the trigger's bank.
                TriggerAction action = (TriggerAction)actionHolder.AddComponent(actionTypes[actionVo.action]);
                injectionBinder.injector.Inject(action);
                action.Init(triggerValueCreator.CreateValues(actionVo.@params), dataBank);

                LogicTriggerAction logicAction = action as LogicTriggerAction;
                if (logicAction != null)
                {
                    // SwfTrigger treats a logic action that answers its own index as going on to
                    // the next action.
                    logicAction.InitLogic(i);
                }

                actions.Add(action);
                // depths stays parallel to actions, index for index, and SwfTrigger reads it to
                // find where each block ends.
                depths.Add(actionVo.depth);
            }

            GameObject triggerHolder = GameObjectUtil.AddChild(triggerContainer, new GameObject(script.id)).gameObject;
            SwfTrigger trigger = triggerHolder.AddComponent<SwfTrigger>();
            injectionBinder.injector.Inject(trigger);
            // The trigger is only initialized here and neither listens nor runs until Activate is
            // called.
            trigger.Init(script.id, script.events, triggerValueCreator.CreateValues(script.conditions), actions, depths);
            return trigger;
        }
    }
}
