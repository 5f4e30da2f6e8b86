/*
 * Describes the native popups the game can show and opens them on the device. Each NativePopupType
 * holds localization keys for a title, a message and buttons. It registers itself by id in a
 * shared dictionary as it is built and resolves its strings through Localization on each read.
 * GetById finds an instance again by its id. NativeUtil shows dialogs and messages through the
 * Android or iOS wrappers, opens the store and reports the app id, logging an error on other
 * platforms.
 */
using System;
using UnityEngine;

namespace RalveZa {

	/// <summary>
	/// Each instance is one popup kind. The public static fields are the fixed set, and building
	/// another instance with a new id also makes it reachable through GetById.
	/// </summary>
	public class NativePopupType {

		public const string SYSTEM_MESSAGE_TITLE_KEY = "SYSTEM_MESSAGE_TITLE";
		public const string SYSTEM_MESSAGE_MESSAGE_KEY = "SYSTEM_MESSAGE_MESSAGE";
		public const string SYSTEM_MESSAGE_OK_KEY = "SYSTEM_MESSAGE_OK";
		
		public const string FORCE_RESTART_TITLE_KEY = "FORCE_RESTART_TITLE";
		public const string FORCE_RESTART_MESSAGE_KEY = "FORCE_RESTART_MESSAGE";
		public const string FORCE_RESTART_OK_KEY = "FORCE_RESTART_OK";
		
		public const string FORCE_UPDATE_TITLE_KEY = "New Version Available!";
		public const string FORCE_UPDATE_MESSAGE_KEY = "Good news! Please download the latest update to continue playing.";
		public const string FORCE_UPDATE_OK_KEY = "OK";
		
		private const string FB_CONNECT_ERROR_TITLE_KEY = "LOGIN_FB_CONNECT_ERROR_TITLE";
		private const string FB_CONNECT_ERROR_MESSAGE_KEY = "LOGIN_FB_CONNECT_ERROR_MESSAGE";
		private const string FB_CONNECT_ERROR_OK_KEY = "LOGIN_FB_CONNECT_ERROR_OK";
		private const string FB_CONNECT_ERROR_CANCEL_KEY = "LOGIN_FB_CONNECT_ERROR_CANCEL";
		
		private const string INTERNAL_ERROR_TITLE_KEY = "LOGIN_INTERNAL_ERROR_TITLE";
		private const string INTERNAL_ERROR_MESSAGE_KEY = "LOGIN_INTERNAL_ERROR_MESSAGE";
		private const string INTERNAL_ERROR_OK_KEY = "LOGIN_INTERNAL_ERROR_OK";
		
		private const string FB_COLLISION_ERROR_TITLE_KEY = "LOGIN_FB_COLLISION_ERROR_TITLE";
		private const string FB_COLLISION_ERROR_MESSAGE_KEY = "LOGIN_FB_COLLISION_ERROR_MESSAGE";
		private const string FB_COLLISION_ERROR_OK_KEY = "LOGIN_FB_COLLISION_ERROR_OK";
		
		private const string PLATFORM_COLLISION_ERROR_TITLE_KEY = "LOGIN_PLATFORM_COLLISION_ERROR_TITLE";
		private const string PLATFORM_COLLISION_ERROR_MESSAGE_KEY = "LOGIN_PLATFORM_COLLISION_ERROR_MESSAGE";
		private const string PLATFORM_COLLISION_ERROR_OK_KEY = "LOGIN_PLATFORM_COLLISION_ERROR_OK";
		
		public static NativePopupType SYSTEM_MESSAGE = new NativePopupType("system_message", SYSTEM_MESSAGE_TITLE_KEY, SYSTEM_MESSAGE_MESSAGE_KEY, SYSTEM_MESSAGE_OK_KEY);
		public static NativePopupType FORCE_RESTART = new NativePopupType("force_restart", FORCE_RESTART_TITLE_KEY, FORCE_RESTART_MESSAGE_KEY, FORCE_RESTART_OK_KEY);
		public static NativePopupType FORCE_UPDATE = new NativePopupType("force_update", FORCE_UPDATE_TITLE_KEY, FORCE_UPDATE_MESSAGE_KEY, FORCE_UPDATE_OK_KEY);
		public static NativePopupType FB_CONNECT = new NativePopupType("fb_connect", FB_CONNECT_ERROR_TITLE_KEY, FB_CONNECT_ERROR_MESSAGE_KEY, FB_CONNECT_ERROR_OK_KEY, FB_CONNECT_ERROR_CANCEL_KEY);
		public static NativePopupType INTERNAL = new NativePopupType("internal", INTERNAL_ERROR_TITLE_KEY, INTERNAL_ERROR_MESSAGE_KEY, INTERNAL_ERROR_OK_KEY);
		public static NativePopupType FB_COLLISION = new NativePopupType("fb_collision", FB_COLLISION_ERROR_TITLE_KEY, FB_COLLISION_ERROR_MESSAGE_KEY, FB_COLLISION_ERROR_OK_KEY, FB_CONNECT_ERROR_CANCEL_KEY);
		public static NativePopupType PLATFORM_COLLISION = new NativePopupType("platform_collision", PLATFORM_COLLISION_ERROR_TITLE_KEY, PLATFORM_COLLISION_ERROR_MESSAGE_KEY, PLATFORM_COLLISION_ERROR_OK_KEY, FB_CONNECT_ERROR_CANCEL_KEY);
		
		private static System.Collections.Generic.Dictionary<string, NativePopupType> idDict;
		private string _id;
		private string _titleKey;
		private string _messageKey;
		private string _okKey;
		private string _cancelKey;
		
		public NativePopupType(string id, string titleKey, string messageKey, string okKey, string cancelKey = null) {
			// The static fields above are initialized before idDict has any value, so the first
			// constructor call creates it. idDict's own declaration has no initializer, so it does
			// not reset the dictionary afterwards.
			if (idDict == null) {
				idDict = new System.Collections.Generic.Dictionary<string, NativePopupType>();
			}
			this.id = id;
			this.titleKey = titleKey;
			this.messageKey = messageKey;
			this.okKey = okKey;
			this.cancelKey = cancelKey;
		}
		
		public string id {
			get {
				return _id;
			}
			set {
				this._id = value;
				// Dictionary.Add throws on a repeated id, so every id must be unique. Each
				// assignment to id registers this instance again under the new value.
				idDict.Add(value, this);
			}
		}
		
		public string title {
			get {
				// The key is looked up in Localization on every access instead of being cached.
				return Localization.Get(titleKey);
			}
		}

		public string titleKey {
			get {
				return _titleKey;
			}
			set {
				this._titleKey = value;
			}
		}

		public string message {
			get {
				return Localization.Get(messageKey);
			}
		}
		
		public string messageKey {
			get {
				return _messageKey;
			}
			set {
				this._messageKey = value;
			}
		}
		
		public string ok {
			get {
				return Localization.Get(okKey);
			}
		}
		
		public string okKey {
			get {
				return _okKey;
			}
			set {
				this._okKey = value;
			}
		}
		
		public string cancel {
			get {
				return Localization.Get(cancelKey);
			}
		}
		
		public string cancelKey {
			get {
				return _cancelKey;
			}
			set {
				this._cancelKey = value;
			}
		}
		
		public TurboAuthErrorType type {
			get {
				// Popups built with a cancel key are confirm dialogs, and those without one are
				// plain dialogs.
				return _cancelKey == null ? TurboAuthErrorType.DIALOG : TurboAuthErrorType.CONFIRM_DIALOG;
			}
		}
		
		public bool Equals(NativePopupType error)
		{
			// Compares ids only. This overload is separate from object.Equals, so code relying on
			// default equality still compares references.
			return this.id == error.id;
		}
		
		public static NativePopupType GetById(string id)
		{
			NativePopupType error = null;
			// An unknown id leaves error null, so callers get null rather than an exception.
			idDict.TryGetValue(id, out error);
			return error;
		}
	}

	public static class NativeUtil {

		/// <summary>
		/// Create native dialog (AlertDialog or IOS UIAlertView)
		/// </summary>
		/// 
		/// <param name="title">Title.</param>
		/// <param name="message">Message.</param>
		/// <param name="ok">Ok.</param>
		/// <param name="cancel">Cancel.</param>
		/// <param name="callback">Callback.</param>
		public static void CreateNativeDialog(string title, string message, string ok, string cancel, Action<NativeDialogResult> callback) {
			
			// On Android and iOS, the platform result is cast to NativeDialogResult by its numeric
			// value.
			if (Application.platform == RuntimePlatform.Android) {
				
				var popup = AndroidDialog.Create(title, message, ok, cancel);
				
				popup.ActionComplete += (AndroidDialogResult result) => {
					callback((NativeDialogResult)result);
				};
				
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				
				var popup = IOSDialog.Create(title, message, ok, cancel);
				
				popup.OnComplete += (IOSDialogResult result) => {
					callback((NativeDialogResult)result);
				};
			} else {
				
				// On other platforms the dialog is only logged, and the callback, if there is one,
				// receives OK at once, so callers go on as if the user confirmed.
				Logger.Error(string.Format("Platform '{0}' not supported. Pretend we just showed you a dialog '{1}' '{2}' '{3}/{4}'.", Application.platform, title, message, ok, cancel));
				if (callback != null) {
					callback(NativeDialogResult.OK);
				}
				
			}
		}
		
		/// <summary>
		/// Create a native message (Non blocking user)
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="message">Message.</param>
		/// <param name="ok">Ok.</param>
		/// <param name="callback">Callback.</param>
		public static void CreateNativeMessage(string title, string message, string ok, Action callback = null) {
			// Unlike CreateNativeDialog, other platforms show nothing here and the callback is
			// never invoked.
			if (Application.platform == RuntimePlatform.Android) {
				
				var popup = AndroidMessage.Create(title, message, ok);
				
				// The Android result value is ignored, and only completion is reported.
				popup.ActionComplete += (AndroidDialogResult result) => {
					if (callback != null) {
						callback();
					}
				};
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				
				var popup = IOSMessage.Create(title, message, ok);
				
				// Adding a null delegate leaves the event unchanged, so a null callback needs no
				// check here.
				popup.OnComplete += callback;
			}
		}
		
		/// <summary>
		/// When called, pops up the store that is appropriate for the current platform
		/// </summary>
		public static void OpenAppStoreLink() {
			// Store URLs come from GameProperties for each platform, and other platforms only log.
			if (Application.platform == RuntimePlatform.Android) {
				Application.OpenURL(GameProperties.androidGooglePlayStoreUrl);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				Application.OpenURL(GameProperties.iosItunesStoreUrl);
			} else {
				Logger.Error(string.Format("App store links for platform '{0}' are not supported.", Application.platform));
			}
		}
		
		public static string GetCurrentAppId() {
			if (Application.platform == RuntimePlatform.Android) {
				return BundleVersion.identifier;
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				return GameProperties.iosItunesId;
			} else {
				Logger.Error(string.Format("App IDs for platform '{0}' are not supported.", Application.platform));
				// Other platforms log and get an empty string back.
				return string.Empty;
			}
		}
	}
}
