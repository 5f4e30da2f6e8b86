/*
 * Wraps the Android notification manager singleton for local notifications. Any notifications
 * shown or scheduled are cleared when the component starts and each time the app regains focus. A
 * new notification replaces any pending one with the same id. Ids cross this service's interface
 * as strings and are parsed back to integers when cancelling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using SA.Common.Pattern;

namespace RalveZa
{
	public class AndroidLocalNotificationService : MonoBehaviour, ILocalNotificationService
	{
		void Start()
		{
			//This is here for safety, in case things go really wrong,.  The prefab should have the remote notification service disabled for android if Instant messaging is disabled.
			HideAllNotifications();
		}

		void OnApplicationFocus(bool isFocused)
		{
			// Only gaining focus clears notifications; losing focus leaves them in place.
			if (isFocused)
			{
				HideAllNotifications();
			}
		}

		public void RequestAppLaunchNotificationId()
		{
			// The handler is subscribed before the load is requested, so an id reported during
			// that call is still caught.
			Singleton<AndroidNotificationManager>.Instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
			Singleton<AndroidNotificationManager>.Instance.LocadAppLaunchNotificationId();
		}

		public void HideAllNotifications()
		{
			Singleton<AndroidNotificationManager>.Instance.HideAllNotifications();
			// Hides the notifications on display and also cancels the scheduled ones.
			CancelAllLocalNotifications();
		}

		public string ScheduleLocalNotification(string title, string message, float seconds, int id)
		{
			//Make sure to cancel and reschedule any notifications that are using the same id.
			List<LocalNotificationTemplate> pendingNotifs = Singleton<AndroidNotificationManager>.Instance.LoadPendingNotifications(false);
			if (pendingNotifs != null)
			{
				LocalNotificationTemplate foundNotif = pendingNotifs.Where(n => n.id == id).FirstOrDefault();
				if (foundNotif != null)
				{
					Singleton<AndroidNotificationManager>.Instance.CancelLocalNotification(id, true);
				}
			}

			// The delay is truncated to whole seconds, so 2.9 becomes 2.
			AndroidNotificationBuilder notif = new AndroidNotificationBuilder(id, title, message, (int) seconds);
			notif.SetVibration(true);
			notif.SetIconName("sensoicon_48");
			return Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(notif).ToString();
		}

		public void CancelLocalNotification(string id)
		{
			int thisId = 0;
			// A non-numeric id leaves success false, and nothing is cancelled.
			bool success = Int32.TryParse(id, out thisId);
			if (success)
			{
				Singleton<AndroidNotificationManager>.Instance.CancelLocalNotification(thisId, true);
			}
		}

		public void CancelAllLocalNotifications()
		{
			Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
		}

		private void OnNotificationIdLoaded(int notificationId)
		{
			Logger.Log("App was launched with notification id: " + notificationId, GameLoggerLevel.PUSH_NOTIFICATIONS);
		}
	}
}
