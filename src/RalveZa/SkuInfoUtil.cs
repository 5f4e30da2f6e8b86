using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using RalveZa;

namespace RalveZa
{
	/** Responsible for generating standard sku info blobs for different systems. */
	public static class SkuInfoUtil
	{
		public const string SKU_INFO_APP_VERSION = "app_version";
		public const string SKU_INFO_APP_PLATFORM = "app_platform";
		public const string SKU_INFO_APP_PLATFORM_UNITY = "app_platform_unity";
		public const string SKU_INFO_OS_VERSION = "os_version";
		public const string SKU_INFO_DEVICE_MODEL = "device_model";
		public const string SKU_INFO_DEVICE_ID = "device_id";
		public const string SKU_SCREEN_DIMENSIONS = "screen_dimensions";
		public const string SKU_NETWORK_TYPE = "network_type";

		/** Set this to a large number to induce a forced update (i.e. "9999.9999.9999") */
		private const string FORCE_UPDATE_VERSION = "9999.9999.9999";
		
		private const string SKIP_FORCE_UPDATE_VERSION = "";
		
		private static string hackedDeviceId;

		private static string SafeString(string inStr)
		{
			return string.IsNullOrEmpty(inStr) ? string.Empty : (inStr.Length > 512) ? inStr.Substring(0, 512) : inStr;
		}

		public static Dictionary<string, object> GetSkuInfoBlob(Dictionary<string, object> appendTo = null)
		{
			Dictionary<string, object> blob = (appendTo != null) ? appendTo : new Dictionary<string, object>();

			blob.Add(SKU_INFO_APP_VERSION, SafeString(SkuInfoUtil.GetAppVersion()));
			blob.Add(SKU_INFO_APP_PLATFORM, SafeString(SkuInfoUtil.GetAppPlatform()));
			blob.Add(SKU_INFO_APP_PLATFORM_UNITY, SafeString(SkuInfoUtil.GetAppPlatformUnity()));
			blob.Add(SKU_INFO_OS_VERSION, SafeString(SkuInfoUtil.GetOsVersion()));
			blob.Add(SKU_INFO_DEVICE_MODEL, SafeString(SkuInfoUtil.GetDeviceModel()));
			blob.Add(SKU_INFO_DEVICE_ID, SafeString(SkuInfoUtil.GetDeviceId()));
			blob.Add(SKU_SCREEN_DIMENSIONS, SafeString(SkuInfoUtil.GetScreenDimensions()));
			blob.Add(SKU_NETWORK_TYPE, SafeString(SkuInfoUtil.GetNetworkType()));
			blob.Add("locale", SafeString(GetLocalePlugin.GetLocaleIdentifier(true)));
			blob.Add("selected_language", SafeString(PlayerPrefs.GetString("Language", GetLocalePlugin.GetCurrentLanguage())));
			blob.Add("app_bundle_id", SafeString(Application.identifier));

			if (GameProperties.skipForceUpdate) {
				blob[SKU_INFO_APP_VERSION] = SafeString(SKIP_FORCE_UPDATE_VERSION);
			} else if (GameProperties.forceAppUpdate) {
				// We're intentionally sending a huge version number here.
				blob[SKU_INFO_APP_VERSION] = SafeString(FORCE_UPDATE_VERSION);
			}
			
			blob.Add("app_manifest_data_branch", SafeString(GameProperties.dataBranch));
			blob.Add("app_manifest_bundle_branch", SafeString(GitBranch.nameRaw));
			
			return blob;
		}

		/// <summary>
		/// Returns the app version of the client
		/// </summary>
		public static string GetAppVersion()
		{
			return BundleVersion.version;
		}
		
		public static string GetAppPlatform()
		{
			string platformString = string.Empty;
			#if UNITY_ANDROID
				platformString = "android";
			#elif UNITY_IPHONE
				platformString = "ios";
			#elif UNITY_WP8
				platformString = "wp";
			#endif
			
			return platformString;
		}

		public static string GetAppPlatformUnity()
		{
			return Application.platform.ToString();
		}
		
		public static string GetOsVersion()
		{
			return SystemInfo.operatingSystem;
		}

		public static string GetDeviceModel()
		{
			return SystemInfo.deviceModel;
		}

		/// <summary>
		/// Returns a unique key for the device.
		/// </summary>
		public static string GetDeviceId()
		{
			string deviceId = KeychainPlugin.GetDeviceId();
			if (string.IsNullOrEmpty(deviceId))
			{
				deviceId = SystemInfo.deviceUniqueIdentifier;
				KeychainPlugin.SetDeviceId(deviceId);
			}

			const string badDeviceId = "cd9e459ea708a948d5c2f5a6ca8838cf";
			if (string.IsNullOrEmpty(deviceId) || deviceId == badDeviceId)
			{
				deviceId = GetDeviceIDHack();
			}
			
			return deviceId;
		}

		private static String getMd5Hash(string input)
		{
			if (input == string.Empty) { return string.Empty; }

			MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
			byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input));
			System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < data.Length; i++)
			{
				sBuilder.Append(data[i].ToString("x2"));
			}
			return sBuilder.ToString();
		}

		/** For android phones without a usable device id, build one from other device data. */
		private static string GetDeviceIDHack()
		{
			if (hackedDeviceId != null)
			{
				return hackedDeviceId;
			}

			string hackedDeviceIdStr = null;
			var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			var contextClass = new AndroidJavaClass("android.content.Context");
			var TELEPHONY_SERVICE = contextClass.GetStatic<string>("TELEPHONY_SERVICE");
			
			var telephonyManager = currentActivity.Call<AndroidJavaObject>("getSystemService", TELEPHONY_SERVICE);
			// Reading phone data may fail without the READ_PHONE_STATE permission.
			try
			{
				hackedDeviceIdStr = telephonyManager.Call<string>("getDeviceId");
			}
			catch (Exception)
			{
				hackedDeviceIdStr = null;
			}

			if (string.IsNullOrEmpty(hackedDeviceIdStr))
			{
	            var settings_secure = new AndroidJavaClass("android.provider.Settings$Secure");
			    var ANDROID_ID = settings_secure.GetStatic<string>("ANDROID_ID");
				var content_resolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
				hackedDeviceIdStr = settings_secure.CallStatic<string>("getString", content_resolver, ANDROID_ID);
			}

			if (string.IsNullOrEmpty(hackedDeviceIdStr))
			{
				string deviceMAC = "00000000000000000000000000000000";
				try
				{
					// Fall back to the wifi MAC address.
					var sys_wifi_file = new System.IO.StreamReader("/sys/class/net/wlan0/address");
					deviceMAC = sys_wifi_file.ReadLine();
					sys_wifi_file.Close();
				}
				catch (Exception)
				{
				}

				hackedDeviceIdStr = deviceMAC.Replace(":", string.Empty);
			}

			hackedDeviceId = getMd5Hash(hackedDeviceIdStr);
			return hackedDeviceId;
		}
		
		public static string GetScreenDimensions()
		{
			string widthStr = Screen.width.ToString();
			string heightStr = Screen.height.ToString();
			string dpiStr = Screen.dpi.ToString();
			return widthStr + "x" + heightStr + ":" + dpiStr;
		}

		public static int GetScreenPixels()
		{
			return Screen.width * Screen.height;
		}
		
		public static string GetNetworkType()
		{
			return GetNetworkType(Application.internetReachability);
		}

		static string GetNetworkType(NetworkReachability reachability)
		{
			string networkTypeString = "none";
			if (reachability == NetworkReachability.ReachableViaLocalAreaNetwork)
			{
				networkTypeString = "lan";
			}
			else if (reachability == NetworkReachability.ReachableViaCarrierDataNetwork)
			{
				networkTypeString = "carrier";
			}

			return networkTypeString;
		}
		
		public static bool IsSlowCarrierConnection()
		{
			if (GetNetworkType() == "carrier")
			{
				return true;
			}

			return false;
		}

		public static void PrintSystemInfoToLog()
		{
			Logger.Info("appVersion: " + GetAppVersion());
			Logger.Info("appPlatform: " + GetAppPlatform());
			Logger.Info("appPlatformUnity: " + GetAppPlatformUnity());
			Logger.Info("networkType: " + GetNetworkType());
			Logger.Info("deviceModel: " + SkuInfoUtil.GetDeviceModel());
			Logger.Info("graphicsDeviceID: " + SystemInfo.graphicsDeviceID);
			Logger.Info("graphicsDeviceName: " + SystemInfo.graphicsDeviceName);
			Logger.Info("graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion);
			Logger.Info("graphicsDeviceVendorID: " + SystemInfo.graphicsDeviceVendorID);
			Logger.Info("graphicsDeviceVendor: " + SystemInfo.graphicsDeviceVendor);
			Logger.Info("graphicsMemorySize: " + SystemInfo.graphicsMemorySize);
			Logger.Info("graphicsMultiThreaded: " + SystemInfo.graphicsMultiThreaded);
			Logger.Info("graphicsShaderLevel: " + SystemInfo.graphicsShaderLevel);
			Logger.Info("processorCount: " + SystemInfo.processorCount);
			Logger.Info("processorFrequency: " + SystemInfo.processorFrequency);
			Logger.Info("processorType: " + SystemInfo.processorType);
			Logger.Info("operatingSystem: " + SystemInfo.operatingSystem);
			Logger.Info("screenPixels: " + GetScreenPixels());
			Logger.Info("screenDimensions: " + GetScreenDimensions());
			Logger.Info("systemMemorySize: " + SystemInfo.systemMemorySize);
		}
	}
}
