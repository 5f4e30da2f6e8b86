
namespace RalveZa
{
    /// <summary>
    /// Schedules and cancels device-local notifications; ids returned by ScheduleLocalNotification
    /// are what CancelLocalNotification takes.
    /// </summary>
    public interface ILocalNotificationService
    {
        /// <summary>
        /// Requests the app launch notification identifier.
        /// <para/> Called before exiting to schedule a local notification for the passed in delay.
        /// </summary>
        void RequestAppLaunchNotificationId ();
        
        /// <summary>
        /// Cancels all notifications from the notification register.
        /// </summary>
        void HideAllNotifications();

        /// <summary>
        /// Schedules the local notification and returns the unique ID
        /// </summary>
        /// <returns>The local notification.</returns>
        /// <param name="title">Title.</param>
        /// <param name="message">Message.</param>
        /// <param name="seconds">Seconds.</param>
        /// <param name="id">Identifier.</param>
        string ScheduleLocalNotification (string title, string message, float seconds, int id);

        /// <summary>
        /// Cancels the local notification.
        /// </summary>
        /// <param name="id">Identifier.</param>
        void CancelLocalNotification (string id);

        /// <summary>
        /// Cancels all notifications.
        /// </summary>
        void CancelAllLocalNotifications ();
    }
}
