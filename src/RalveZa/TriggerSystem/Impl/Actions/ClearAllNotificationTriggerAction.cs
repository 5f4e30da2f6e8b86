/*
 * Hides all local notifications through the local notification service when parameter 0 is true,
 * then completes in the same frame. The two service properties are filled by injection before
 * Execute runs.
 */
using System.Collections;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("Clear All Notification", "Clear all notifications", "Inventory", "Clears all notifications that have been scheduled.", "    Clear all local ({0}) or/and remote ({1}) notifications with an optional id ({2}).")]
    public class ClearAllNotificationTriggerAction : TriggerAction
    {
        [Inject] public ILocalNotificationService localNotificationService { get; set; }
        [Inject] public IRemoteNotificationService remoteNotificationService { get; set; }

        [TriggerParam(0, "All local notifications")]
        bool allLocal
        {
            get { return GetParamValue<bool>(0); }
        }

        [TriggerParam(1, "All remote notification")]
        bool allRemote
        {
            get { return GetParamValue<bool>(1); }
        }

        [TriggerParam(2, "Notification type id")]
        string id
        {
            get { return GetParamValue<string>(2); }
        }
        
       
        public override IEnumerator Execute()
        {
            // Only this flag decides whether anything is cleared locally; the call takes no
            // argument and always hides every local notification.
            if (allLocal)
            {
                localNotificationService.HideAllNotifications();
            }

            if (allRemote)
            {
                
            }
            // Both checks run within a single frame, so the trigger sequence moves on immediately.
            yield break;
        }
        
    }
}
