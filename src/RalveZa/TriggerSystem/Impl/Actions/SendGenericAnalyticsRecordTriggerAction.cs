/*
 * Sends one generic analytics record of a chosen type to the chosen analytics destinations,
 * without waiting for delivery.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SendGenericAnalyticsRecordTriggerAction", "Send GenericAnalyticsRecord", "General", "Send a GenericAnalyticsRecord of selected type", "    Send GenericAnalyticsRecord of type ({0}).")]
public class SendGenericAnalyticsRecordTriggerAction : TriggerAction {
    [TriggerParam(0, "Type")] private EGenericAnalyticsRecordType type { get { return GetParamValue<EGenericAnalyticsRecordType>(0); } }
    [TriggerParam(1, "SendTo")] private EAnalyticsRecordFilter sendTo { get { return GetParamValue<EAnalyticsRecordFilter>(1); } }
    
    [Inject] public IAnalyticsService analyticsService { get; set; }
    
    public override IEnumerator Execute() {
        // The record type and destination filter come from the two parameters, while the message
        // type filter is fixed to Misc for every record this action sends.
        GenericAnalyticsRecord.CreateAndSend(type, sendTo, false, AnalyticsMessageTypeFilter.Misc);
        yield break;
    }
}
}
