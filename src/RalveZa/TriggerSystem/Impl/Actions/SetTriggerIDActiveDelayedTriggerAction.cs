/*
 * Sets the children of a widget, looked up by trigger ID, active or inactive after a real-time
 * delay. Execute only starts ExecuteCoroutine and then ends at once. The trigger sequence
 * therefore moves on without waiting for the delay to pass.
 */
using System.Collections;
using RalveZa;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerActionAttribute("SetTriggerIDActiveDelayedTriggerAction", "Set TriggerID Children Active (Delayed)", "Event", "Set TriggerID Children Active (Delayed).",
    "    Sets TriggerID children active ({1}) on a game object element with tag ({0}) after optional delay ({2}).")]
public class SetTriggerIDActiveDelayedTriggerAction : TriggerAction {
        
    [TriggerParam(0, "Object tag")]
    private string objectTag {
        get { return GetParamValue<string>(0); }
    }

    [TriggerParam(1, "Active/Enabled")]
    private bool isActive {
        get { return GetParamValue<bool>(1); }
    }

    [TriggerParam(2, "Delay in seconds")]
    private float delay {
        get { return GetParamValue<float>(2); }
    }

    [Inject]
    public ITriggerIDService uiTriggerIDService { get; set; }

    public override IEnumerator Execute() {
        StartCoroutine(ExecuteCoroutine());
        yield break;
    }

    private IEnumerator ExecuteCoroutine() {
        // The widget is looked up once, before the wait. An unknown ID logs a warning and changes
        // nothing.
        GameObject go = uiTriggerIDService.GetWidgetByID(objectTag);
        if (go == null) {
            Logger.Warn("SetTriggerIDActiveDelayedTriggerAction couldn't find game object with tag: " + objectTag);
            yield break;
        }

        // This is a real-time wait, so a paused or scaled Time.timeScale doesn't stretch it.
        yield return new WaitForSecondsRealtime(delay);

        // Unity's overloaded == treats a destroyed object as null, so this stops if the widget was
        // destroyed during the wait.
        if (go == null) {
            yield break;
        }

        // Each transform returned by GetChildren is switched with SetActive. The widget's own
        // active state is not touched.
        foreach (var go2 in go.transform.GetChildren()) {
            go2.gameObject.SetActive(isActive);
        }
    }
}

}
