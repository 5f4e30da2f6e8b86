/*
 * Dispatches the generic string signal carrying a designer-chosen string so that any listener on
 * that signal can react; the action itself ends without yielding.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SendGenericStringSignalTriggerAction", "Send GenericString a signal", "General", "Send GenericString a signal.", "    Send a generic string signal with ({0}).")]
public class SendGenericStringSignalTriggerAction : TriggerAction {
    [TriggerParam(0, "Generic String")] private string genericString { get { return GetParamValue<string>(0); } }
    
    [Inject] public GenericStringTriggerEventSignal genericStringTriggerEventSignal { get; set; }
    
    public override IEnumerator Execute() {
        // The string goes out unchanged, including a null or empty value.
        genericStringTriggerEventSignal.Dispatch(genericString);
        yield break;
    }
}
}
