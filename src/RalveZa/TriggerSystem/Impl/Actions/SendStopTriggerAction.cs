/*
 * Dispatches a stop signal carrying a trigger name; the action does no stopping itself and returns
 * without waiting for listeners to act.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SendStopTriggerAction", "Send Stop trigger signal", "Logic", "Send Stop trigger signal.", "    Send a stop trigger signal to trigger ({0}).")]
public class SendStopTriggerAction : TriggerAction {
    [TriggerParam(0, "Trigger name")] private string triggerName { get { return GetParamValue<string>(0); } }
    
    [Inject] public StopTriggerEventSignal stopTriggerEventSignal { get; set; }
    
    public override IEnumerator Execute() {
        // The name from parameter 0 is sent unmodified.
        stopTriggerEventSignal.Dispatch(triggerName);
        yield break;
    }
}
}
