// Stand-ins for Android Native's notifications (AndroidNotificationManager, AndroidNotificationBuilder,
// LocalNotificationTemplate, GoogleCloudMessageService, GP_GCM_RegistrationResult). Notifications are
// not rebuilt: scheduled ones are kept and can be listed and cancelled but never show, the app is
// never launched from one, and push registration answers with no device id.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

/// <summary>
/// Each scheduled notification is kept as a template that fires at the current time plus the
/// builder's Time in seconds. Listing pending ones first drops those already due and ignores
/// includeAll. Cancelling removes every template with that id and ignores clearFromPrefs.
/// </summary>
public class AndroidNotificationBuilder
{
    public int Id { get; private set; }
    public string Title { get; private set; }
    public string Message { get; private set; }
    public int Time { get; private set; }

    public AndroidNotificationBuilder(int id, string title, string message, int time)
    {
        Id = id;
        Title = title;
        Message = message;
        Time = time;
    }

    public void SetVibration(bool vibration)
    {
    }

    public void SetIconName(string iconName)
    {
    }
}

public class LocalNotificationTemplate
{
    public int id;
    public string title;
    public string message;
    public DateTime fireDate;
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    readonly List<LocalNotificationTemplate> pending = new List<LocalNotificationTemplate>();

    public event Action<int> OnNotificationIdLoaded;

    public void LocadAppLaunchNotificationId()
    {
    }

    public void HideAllNotifications()
    {
    }

    public List<LocalNotificationTemplate> LoadPendingNotifications(bool includeAll)
    {
        pending.RemoveAll(n => n.fireDate <= DateTime.Now);
        return new List<LocalNotificationTemplate>(pending);
    }

    public int ScheduleLocalNotification(AndroidNotificationBuilder builder)
    {
        pending.Add(new LocalNotificationTemplate { id = builder.Id, title = builder.Title, message = builder.Message, fireDate = DateTime.Now.AddSeconds(builder.Time) });
        return builder.Id;
    }

    public void CancelLocalNotification(int id, bool clearFromPrefs)
    {
        pending.RemoveAll(n => n.id == id);
    }

    public void CancelAllLocalNotifications()
    {
        pending.Clear();
    }
}

public class GP_GCM_RegistrationResult
{
    public string RegistrationDeviceId;
}

public class GoogleCloudMessageService : Singleton<GoogleCloudMessageService>
{
    public static event Action<GP_GCM_RegistrationResult> ActionCMDRegistrationResult;

    public void InitPushNotifications()
    {
    }

    public void RgisterDevice()
    {
        NextFrame(() =>
        {
            if (ActionCMDRegistrationResult != null)
            {
                ActionCMDRegistrationResult(new GP_GCM_RegistrationResult());
            }
        });
    }
}
