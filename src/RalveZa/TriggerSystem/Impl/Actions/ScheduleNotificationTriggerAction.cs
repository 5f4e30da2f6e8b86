/*
 * Schedules a local notification whose title and message come from localization keys, delayed by a
 * number of seconds, but only when that delay is positive.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("ScheduleNotification", "Schedule a local notification", "Inventory", "Schedule a local notification.", "    Schedule a local notification of type ({0}) with title ({1}) and message ({2}) in ({3}) seconds.")]
public class ScheduleNotificationTriggerAction : TriggerAction {
    [TriggerParam(0, "Notification type id")] private string		id				{ get { return GetParamValue<string>(0); } }
    [TriggerParam(1, "Title localization key")] private string		title			{ get { return GetParamValue<string>(1); } }
    [TriggerParam(2, "Message localization key")] private string	message			{ get { return GetParamValue<string>(2); } }
    [TriggerParam(3, "Time in second from now")] private float	    timeFromNow 	{ get { return GetParamValue<float>(3); } }
    
    [Inject] public ILocalNotificationService localNotificationService { get; set; }
    
    public override IEnumerator Execute() {
        // A delay of zero or less schedules nothing, and the action simply ends.
        if (timeFromNow > 0) {
            // Title and message are resolved through Localization.Get first; the id parameter is
            // parsed as an integer notification type, so a non-numeric id throws here.
            localNotificationService.ScheduleLocalNotification(Localization.Get(title), Localization.Get(message), timeFromNow, int.Parse(id));
        }
        yield break;
    }
}
}
