/*
 * Asks for a notification registration token by dispatching the device registration signal. It
 * then yields one frame, so the action ends a frame later rather than in the same step.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "RegisterForNotifications", "Register For Notifications", "Inventory", "Send a registration token for platform specific push/local notifications.", "    Sends a registration token for platform specific notificactions." ) ]
	public class RegisterForNotificationsTriggerAction : TriggerAction
	{
		public RegisterForNotificationsTriggerAction() :
			base() { }
		
		[ Inject ] public RegisterDeviceSignal registerDeviceSignal { get; set; }
		
		public override IEnumerator Execute()
		{
			registerDeviceSignal.Dispatch ();
			yield return null;
		}
	}
}
