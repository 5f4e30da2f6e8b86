/*
 * Sends a break signal naming a target trigger; this action only dispatches the name and ends at
 * once, leaving the break itself to the signal's listeners.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SendBreakTriggerAction", "Send Break trigger signal", "Logic", "Send Break trigger signal.", "    Send a break trigger signal to trigger ({0}).")]
public class SendBreakTriggerAction : TriggerAction {
    [TriggerParam(0, "Trigger name")] private string triggerName { get { return GetParamValue<string>(0); } }
    
    [Inject] public BreakTriggerEventSignal breakTriggerEventSignal { get; set; }
    
    public override IEnumerator Execute() {
        // The name from parameter 0 is passed as given.
        breakTriggerEventSignal.Dispatch(triggerName);
        yield break;
    }
}
}
