/*
 * Logs at the push-notification level, then hands device registration to the injected remote
 * notification service; the command does nothing beyond that call.
 */
namespace RalveZa
{
    using strange.extensions.command.impl;

    /// <summary>
    /// Registers the device for remote push notifications.
    /// </summary>
    public class RegisterDeviceCommand : Command
    {
        [Inject]
        public IRemoteNotificationService remoteNotificationService { get; set; }
        public override void Execute()
        {
            Logger.Log("RegisterDeviceCommand", GameLoggerLevel.PUSH_NOTIFICATIONS);
            remoteNotificationService.RegisterDeviceForNotification();
        }
    }
}
