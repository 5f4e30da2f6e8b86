/*
 * Dispatches a goto signal with a target trigger name and a label name, leaving the jump itself to
 * the signal's listeners; the action completes immediately.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SendGotoTriggerAction", "Send Goto trigger signal", "Logic", "Send Goto trigger signal.", "    Send a goto trigger signal to trigger ({0}), label ({1}).")]
public class SendGotoTriggerAction : TriggerAction {
    [TriggerParam(0, "Trigger name")] private string triggerName { get { return GetParamValue<string>(0); } }
    [TriggerParam(1, "Label name")] private string labelName { get { return GetParamValue<string>(1); } }
    
    [Inject] public GotoTriggerEventSignal gotoTriggerEventSignal { get; set; }
    
    public override IEnumerator Execute() {
            // Trigger name and label are sent in that order, matching parameters 0 and 1.
            gotoTriggerEventSignal.Dispatch(triggerName, labelName);
        yield break;
    }
}
}
