/*
 * Registers the Android device for push messages through the Google Cloud Messaging plugin. A
 * non-empty registration token is passed, with the platform id "android", to the injected device
 * registration service.
 */
using UnityEngine;
using SA.Common.Models;
using SA.Common.Pattern;

namespace RalveZa
{
	public class AndroidRemoteNotificationService : MonoBehaviour, IRemoteNotificationService
	{
		[Inject]
		public IRegisterDeviceService registerDeviceService { get; set; }

		public string platformId
		{
			get
			{
				return "android";
			}
		}

		[PostConstruct]
		public void PostConstruct()
		{
		}
		
		public void RegisterDeviceForNotification()
		{
			// The result handler is attached to the static event before registering, so the
			// registration result reaches it.
			GoogleCloudMessageService.ActionCMDRegistrationResult += OnAndroidRegistrationSuccess;
			Singleton<GoogleCloudMessageService>.Instance.InitPushNotifications();
			Singleton<GoogleCloudMessageService>.Instance.RgisterDevice();
		}

		private void OnAndroidRegistrationSuccess(GP_GCM_RegistrationResult result)
		{
			if (!string.IsNullOrEmpty(result.RegistrationDeviceId))
			{
				Logger.Log("Device Token: " + result.RegistrationDeviceId, GameLoggerLevel.PUSH_NOTIFICATIONS);
				registerDeviceService.RegisterDevice(result.RegistrationDeviceId, platformId);
			}
			else
			{
				Logger.Log("Registration Fail", GameLoggerLevel.PUSH_NOTIFICATIONS);
			}
		}
	}
}
