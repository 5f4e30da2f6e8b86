/*
 * Finds a widget by its trigger id through the trigger id service and sets the text of its
 * LocalizedLabel to parameter 1. If either lookup fails, it logs a warning naming the id and ends
 * without changing anything.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Execute SetLabel trigger with id action.
    /// </summary>
    [TriggerAction("SetLabelById", "Set Label with TriggerId", "Event", "Set Label with TriggerId.", "    Set Label with TriggerId ({0}) to loc string ({1}).")]
    public class SetLabelByIdTriggerAction : TriggerAction
    {
        [Inject]
        public ITriggerIDService uiTriggerIDService { get; set; }

        [TriggerParam(0, "Object tag")]
        private string objectTag {
            get { return GetParamValue<string>(0); }
        }

        [TriggerParam(1, "Active/Enabled")]
        private string locString {
            get { return GetParamValue<string>(1); }
        }

        public override IEnumerator Execute()
        {
            GameObject triggerObj = uiTriggerIDService.GetWidgetByID(objectTag);
            if (triggerObj == null)
            {
                Logger.Warn("SetLabelById couldn't find game object with tag: " + objectTag);
                yield break;
            }

            // The label must be on the found object itself, because GetComponent does not search
            // its children.
            LocalizedLabel label = triggerObj.GetComponent<LocalizedLabel>();
            if (label == null)
            {
                Logger.Warn("SetLabelById couldn't find label on object with tag: " + objectTag);
                yield break;
            }

            // Parameter 1 is passed unchanged to SetLabel.
            label.SetLabel(locString);
        }
    }
}
