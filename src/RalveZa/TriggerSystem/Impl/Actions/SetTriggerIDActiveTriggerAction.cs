/*
 * Looks up a widget by trigger ID and shows or hides each child returned by GetChildren, all in
 * one step. A child carrying a BasePresentableView is handled through its SetVisible, so the view
 * applies the change itself. Every other child is switched with SetActive. A missing widget only
 * logs a warning.
 */
using System.Collections;
using RalveZa;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetTriggerIDActiveTriggerAction", "Set TriggerID Children Active", "Event", "Set TriggerID Children Active.",
    "    Sets TriggerID children active ({1}) on a game object element with tag ({0}).")]
public class SetTriggerIDActiveTriggerAction : TriggerAction {

    [TriggerParam(0, "Object tag")]
    private string objectTag {
        get { return GetParamValue<string>(0); }
    }

    [TriggerParam(1, "Active/Enabled")]
    private bool isActive {
        get { return GetParamValue<bool>(1); }
    }

    [Inject]
    public ITriggerIDService uiTriggerIDService { get; set; }

    public override IEnumerator Execute() {
        var go = uiTriggerIDService.GetWidgetByID(objectTag);
        if (go == null) {
            Logger.Warn("SetTriggerIDActiveTriggerAction couldn't find game object with tag: " + objectTag);
            yield break;
        }

        foreach (var child in go.transform.GetChildren()) {
            // GetComponent looks only at the child itself, not at the child's own children.
            var presentable = child.GetComponent<BasePresentableView>();
            if (presentable != null) {
                presentable.SetVisible(isActive, !isActive, null, false);
            } else {
                child.gameObject.SetActive(isActive);
            }
        }
    }
}

}
