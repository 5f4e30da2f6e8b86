/*
 * Defines registering the device for remote notifications and exposing its platform id.
 */
namespace RalveZa
{
    public interface IRemoteNotificationService
    {
        void RegisterDeviceForNotification();
        string platformId { get; }
    }
}
