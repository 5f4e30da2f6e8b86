/*
 * Sends a named analytics event, optionally carrying one value, to a chosen set of analytics
 * services with a chosen message type filter.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SendGenericDataAnalyticsTriggerAction", "Send Generic Data Analytics", "General", "Send a generic data event to analytics.", "    Send a generic data analytics event of id ({0}). This is for events that are static markers or milestones (similar to our extended keycards). This would include things like tutorial_complete, registration, or level_1. If an optional value ({1}) is specified it is calculated on that property. For example, name - coins_purchased, value - 100 will let you analyze a sum or average of the coins that have been purchased for that event.({2}) specifies an analytics service this event would be send to (Turbo, Tenjin, Chartboost). Specify All if you want the event to go to all services.({3}) specifies a filter that is used for Turbo service (install, buttons).")]
public class SendGenericDataAnalyticsTriggerAction : TriggerAction {
    /// <summary>
    /// Name becomes the event id; the other three parameters shape the payload and its routing.
    /// </summary>
    [TriggerParam(0, "Name")] private string id { get { return GetParamValue<string>(0); } }
    [TriggerParam(1, "Value")] private string value { get { return GetParamValue<string>(1); } }
    [TriggerParam(2, "SendTo")] private EAnalyticsRecordFilter sendTo { get { return GetParamValue<EAnalyticsRecordFilter>(2); } }
    [TriggerParam(3, "AnalyticsMessageTypeFilter")] private AnalyticsMessageTypeFilter filter { get { return GetParamValue<AnalyticsMessageTypeFilter>(3); } }
    
    [Inject] public IAnalyticsService analyticsService { get; set; }
    
    public override IEnumerator Execute() {
        // Properties start empty, so an event without a value is sent with an empty dictionary
        // rather than with a "value" entry.
        Dictionary<string, object> properties = new Dictionary<string, object>();
        if (!string.IsNullOrEmpty(value)) {
            // The value stays a string: for Name coins_purchased and Value 100, the payload is
            // {"value": "100"}.
            properties.Add("value", value);
        }
        // sendTo and filter pass straight through from the parameters, unlike the generic record
        // action, which fixes its message filter.
        GenericDataAnalyticsRecord.CreateAndSend(id, properties, sendTo, false, filter);
        yield break;
    }
}
}
