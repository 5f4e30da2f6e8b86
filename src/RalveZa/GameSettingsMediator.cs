/*
 * Runs the settings screen by tying GameSettingsView's buttons, toggles and text inputs to
 * persisted preferences, audio, login signals and the Helpshift support SDK. RegisterListeners
 * binds each view input to a handler, and OnConfigReady then fills the login rows and audio
 * toggles from userModel and PlayerPrefs. Toggle handlers write 1 or 0 to PlayerPrefs and apply
 * the value at once, so the next UpdateSettingsToggleStates read shows the same state. Login and
 * logout buttons only dispatch signals, and the view is redrawn only when a login-state signal
 * comes back. Panel switching is left to the view's Show* methods.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa 
{
	public class GameSettingsMediator : ListenerMediator
	{
		[Inject]
		public GameSettingsView view { get; set; }

		[Inject]
		public IAudioService audioService { get; set; }

		[Inject]
		public IUserModel userModel { get; set; }

		[Inject]
		public CSSignal csSignal{ get; set;}

		[Inject]
		public LoginSignal loginSignal { get; set; }

		[Inject]
		public LogoutSignal logoutSignal { get; set; }

		[Inject]
		public PlatformLoginStateChangedSignal platformLoginStateChangedSignal { get; set; }

		[Inject]
		public FacebookLoginStateChangedSignal facebookLoginStateChangedSignal { get; set; }

		[Inject]
		public IPlatformAuthProvider platformAuth { get; set; }

		[Inject]
		public IBadgesService badgesService{ get; set; }

		[Inject]
		public IRemoteNotificationService remoteNotificationService { get; set; }

		/// <summary>
		/// Set true when the Game Center dialog is confirmed and false when it is cancelled;
		/// nothing else in this class reads it.
		/// </summary>
		public bool visitedSettings;

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			// Facebook logout
			if (view.facebookLogoutInputDetectable != null)
			{
				RegisterListener<InputDetectable>(view.facebookLogoutInputDetectable.inputClickSignal, OnFacebookLogout);
			}

			// Facebook login
			if (view.facebookLoginInputDetectable != null)
			{
				RegisterListener<InputDetectable>(view.facebookLoginInputDetectable.inputClickSignal, OnFacebookLogin);
			}

			// Platform login
			if (view.platformLoginInputDetectable != null)
			{
				RegisterListener<InputDetectable>(view.platformLoginInputDetectable.inputClickSignal, OnPlatformLogin);
			}

			// Platform logout
			if (view.platformLogoutInputDetectable != null)
			{
				RegisterListener<InputDetectable>(view.platformLogoutInputDetectable.inputClickSignal, OnPlatformLogout);
			}

			// Sound FX.
			RegisterListener<InputDetectable>(view.SoundFxInputDetectable.inputClickSignal, OnSoundFx);

			// Music
			RegisterListener<InputDetectable>(view.MusicInputDetectable.inputClickSignal, OnMusic);

			// Notifications
			RegisterListener<InputDetectable>(view.NotificationsInputDetectable.inputClickSignal, OnNotifications);

			// Reset tutorial
			RegisterListener<InputDetectable>(view.TutorialResetInputDetectable.inputClickSignal, OnResetTutorial);

			// Server host ip
			RegisterListener(view.serverHostChangedSignal, OnServerHostChanged);

			//Change data branch
			RegisterListener(view.dataBranchChangedSignal, OnDataBranchChanged);

			// Customer Support
			RegisterListener<InputDetectable>(view.customerSupportInputDetectable.inputClickSignal, OnCustomerSupportButtonClicked);

			// Send customer support
			RegisterListener<InputDetectable>(view.SendCustomerSupportInput.inputClickSignal, OnSendCustomerSupport);

			// Force crash
			RegisterListener<InputDetectable>(view.FoceCrashInput.inputClickSignal, OnForceCrash);

			// Terms and conditions
			RegisterListener<InputDetectable>(view.termsAndConditionsInputDetectable.inputClickSignal, OnTermsAndConditions);

			// Privacy policy
			RegisterListener<InputDetectable>(view.privacyPolicysInputDetectable.inputClickSignal, OnPrivacyPolicy);

			// Terms of service
			RegisterListener<InputDetectable>(view.termsOfServiceInputDetectable.inputClickSignal, OnTermsOfService);

			// Graphics settings
			RegisterListener<InputDetectable>(view.graphicsSettingsInputDetectable.inputClickSignal, OnGraphicsSettings);
			// Both the backdrop and the button dismiss the graphics panel through the same
			// handler, which returns to the general panel.
			RegisterListener<InputDetectable>(view.graphicsSettingsView.dismissInputDetectable.inputClickSignal, OnGraphicsSettingsClosed);
			RegisterListener<InputDetectable>(view.graphicsSettingsView.dismissButtonInputDetectable.inputClickSignal, OnGraphicsSettingsClosed);

			// Language settings
			RegisterListener<InputDetectable>(view.languageSettingsInputDetectable.inputClickSignal, OnLanguageSettings);
			RegisterListener<InputDetectable>(view.languageSettingsView.dismissInputDetectable.inputClickSignal, OnLanguageSettingsClosed);
			RegisterListener<InputDetectable>(view.languageSettingsView.dismissButtonInputDetectable.inputClickSignal, OnLanguageSettingsClosed);

			// Credits
			RegisterListener<InputDetectable>(view.creditsInputDetectable.inputClickSignal, OnCredits);
			RegisterListener<InputDetectable>(view.creditsDismissInputDetectable.inputClickSignal, OnDismissCredits);

			// Login state changed
			RegisterListener(platformLoginStateChangedSignal, OnLoginStateChanged);
			// Both providers' signals share one handler that redraws both rows, whichever provider
			// changed.
			RegisterListener(facebookLoginStateChangedSignal, OnLoginStateChanged);

			// Each time the main panel starts presenting, the inner dialog is presented too.
			RegisterListener(view.mainPresentable.onPresenting, OnPresenting);
		}

		protected override void OnConfigReady()
		{
			base.OnConfigReady();

			// Runs after the config is ready so the login rows and toggles show current values;
			// the notification settings panel is then hidden.
			UpdateLoginStatus();

			UpdateSettingsToggleStates();

			view.NotificationSettingsGO.SetActive(false);

		}

		void OnPresenting()
		{
			view.dialogPresentable.PresentView(true);
		}

		void OnClose()
		{
			view.dialogPresentable.PresentView(true);

		}

		private void OnApplicationPause(bool paused)
		{
				// Only a resume (paused false) re-reads the toggles, so values changed while the
				// app was in the background show up.
				if (paused == false)
				{
					UpdateSettingsToggleStates();
				}
		}

		private void UpdateSettingsToggleStates() 
		{
			// A missing key counts as on (1), so a fresh install shows sound and music enabled;
			// any stored value above 0 also counts as on, e.g. 2 gives a checked box.
			int savedSoundFx = 1;
			if (PlayerPrefs.HasKey(PlayerPrefsInt.AUDIO_SOUNDFX_ON.key))
			{
				savedSoundFx = PlayerPrefs.GetInt(PlayerPrefsInt.AUDIO_SOUNDFX_ON.key);
			}

			int savedMusic = 1;
			if (PlayerPrefs.HasKey(PlayerPrefsInt.AUDIO_MUSIC_ON.key))
			{
				savedMusic = PlayerPrefs.GetInt(PlayerPrefsInt.AUDIO_MUSIC_ON.key);
			}

			// Fixed at 1, so the else branch below always runs and the notification checkmark is
			// shown.
			int savedNotifications = 1;

			view.soundCheckbox.value = savedSoundFx > 0;
			view.musicCheckbox.value = savedMusic > 0;
			if (savedNotifications  == 0)
			{
				view.NotificationCheckmarkGO.gameObject.SetActive(false);
			}
			else
			{
				view.NotificationCheckmarkGO.gameObject.SetActive(true);	
			}
		}

		void OnLoginStateChanged()
		{
			UpdateLoginStatus();
		}

		void UpdateLoginStatus()
		{
			// Logs "" in place of a null username.
			Logger.Log("VisualUpdate: Facebook login:" + userModel.facebookAccessTokenExists + " username: " + (userModel.facebookUsername == null ? "" : userModel.facebookUsername));

			// Both providers are redrawn every time, so one call brings the whole login section up
			// to date.
			view.SetFacebookLoginStatus(
				userModel.facebookAccessTokenExists,
				userModel.facebookUsername
			);

			Logger.Log("VisualUpdate: Platform login:" + userModel.platformAccessTokenExists + " username: " + (userModel.platformUsername == null ? "" : userModel.platformUsername));

			view.SetPlatformLoginStatus(
				userModel.platformAccessTokenExists,
				userModel.platformUsername
			);
		}

		void OnForceCrash(InputDetectable input)
		{
		}

		public void OnServerHostChanged(string host)
		{
			// Updates the runtime value and also saves it, so the same host is in PlayerPrefs for
			// later sessions; OnRegister reads GameProperties to fill the input.
			GameProperties.serverHost = host;
			PlayerPrefs.SetString(PlayerPrefsString.SERVER_HOST.key, host);
		}

		public void OnDataBranchChanged(string branch)
		{
			GameProperties.dataBranch = branch;
			PlayerPrefs.SetString(PlayerPrefsString.DATA_BRANCH.key, branch);
		}

		void OnPlatformLogout(InputDetectable input)
		{
			// No UI change happens here; the logged-in/out rows change only when a login-state
			// signal reaches OnLoginStateChanged.
			logoutSignal.Dispatch(EnumAuthProvider.Platform);
		}

		void OnPlatformLogin(InputDetectable input)
		{
			loginSignal.Dispatch(EnumAuthProvider.Platform);
		}

		void OnFacebookLogout(InputDetectable input)
		{
			logoutSignal.Dispatch(EnumAuthProvider.Facebook);
		}

		void OnFacebookLogin(InputDetectable input)
		{
			loginSignal.Dispatch(EnumAuthProvider.Facebook);
		}

		void OnResetTutorial(InputDetectable input)
		{
		}

		void OnSoundFx(InputDetectable input)
		{
			// The clicked object must carry a UIToggle; its value decides what is saved.
			bool active = input.gameObject.GetComponent<UIToggle>().value;
			if (active)
			{
				// Stored as 1 or 0 so that UpdateSettingsToggleStates, which treats any value
				// above 0 as on, reads it back as the same state.
				PlayerPrefs.SetInt(PlayerPrefsInt.AUDIO_SOUNDFX_ON.key, 1);
				audioService.SetFXActive(true);
			}
			else
			{
				PlayerPrefs.SetInt(PlayerPrefsInt.AUDIO_SOUNDFX_ON.key, 0);
				audioService.SetFXActive(false);
			}
		}

		void OnMusic(InputDetectable input)
		{
			// Same pattern as OnSoundFx, but for music.
			bool active = input.gameObject.GetComponent<UIToggle>().value;
			if (active)
			{
				PlayerPrefs.SetInt(PlayerPrefsInt.AUDIO_MUSIC_ON.key, 1);
				audioService.SetMusicActive(true);
			}
			else
			{
				PlayerPrefs.SetInt(PlayerPrefsInt.AUDIO_MUSIC_ON.key, 0);
				audioService.SetMusicActive(false);
			}
		}

		void OnNotifications(InputDetectable input)
		{
			// The URL is built from the running app's identifier and opened whatever the toggle
			// shows, since both branches make the same call.
			string packageName = Application.identifier;
			string settings = "App-Prefs:root=NOTIFICATIONS_ID&path=" + packageName;

			bool active = input.gameObject.GetComponent<UIToggle>().value;
			if (active)
			{
				Application.OpenURL(settings);
			}
			else
			{
				Application.OpenURL(settings);
			}
		}

		void OnDof(InputDetectable input)
		{
			bool active = input.gameObject.GetComponent<UIToggle>().value;
			if (active)
			{
				// Writes 1 or 0 under a literal key rather than a PlayerPrefsInt entry.
				PlayerPrefs.SetInt("PostFx_DofBloom_ON", 1);
			}
			else
			{
				PlayerPrefs.SetInt("PostFx_DofBloom_ON", 0);
			}
		}

		void OnColor(InputDetectable input)
		{
			bool active = input.gameObject.GetComponent<UIToggle>().value;
			if (active)
			{
				PlayerPrefs.SetInt("PostFx_ColorCorrection_ON", 1);
			}
			else
			{
				PlayerPrefs.SetInt("PostFx_ColorCorrection_ON", 0);
			}
		}

		void OnDeployUnitsActive(InputDetectable input)
		{
			bool active = input.gameObject.GetComponent<UIToggle>().value;
			if (active)
			{
				PlayerPrefs.SetInt("DEBUG_DeployUnitsActive", 1);
			}
			else
			{
				PlayerPrefs.SetInt("DEBUG_DeployUnitsActive", 0);
			}
		}

		void OnGeneralSettings(InputDetectable input)
		{
			view.ShowGeneralSettings();
		}

		void OnCustomerSupport(InputDetectable input)
		{
		}

		void OnSendCustomerSupport(InputDetectable input)
		{
			// The text is read before the input is hidden.
			var message = view.customerSupportTextInput.label.text;

			csSignal.Dispatch(new CSSignalParams(OnCSComplete, message));
			// Hiding the send button and the text field stops another send until OnCSComplete,
			// passed in the signal params, shows them again.
			view.SendCustomerSupportInput.gameObject.SetActive(false);
			view.customerSupportTextInput.gameObject.SetActive(false);
		}

		void OnCSComplete()
		{
			view.SendCustomerSupportInput.gameObject.SetActive(true);
			view.customerSupportTextInput.gameObject.SetActive(true);
			// Clears the text so the next message starts empty, then returns to the general panel.
			view.customerSupportTextInput.label.text = null;
			view.ShowGeneralSettings();
		}

		void OnCustomerSupportButtonClicked(InputDetectable input)
		{
			Helpshift.HelpshiftSdk.getInstance().registerForPush("YOUR_PUSH_SENDER_ID");

			var customerSupport = Helpshift.HelpshiftSdk.getInstance();

			// "enableContactUs" "always", "after_viewing_faqs", "never"
			Dictionary<string, object> showFAQsConfig = new Dictionary<string, object>();
			// Contact-us is allowed only after FAQs have been viewed; the comment above lists the
			// accepted values.
			showFAQsConfig.Add("enableContactUs", "after_viewing_faqs");

			Dictionary<string, object> showFAQsMetadataConfig = new Dictionary<string, object>();
			// The metadata is nested as its own dictionary under "hs-custom-metadata"; the level
			// is passed as a string.
			showFAQsMetadataConfig.Add("User_ID", userModel.id);
			showFAQsMetadataConfig.Add("Player_Level", userModel.level.ToString());
			showFAQsMetadataConfig.Add("Player_Name", userModel.username);
			showFAQsConfig.Add("hs-custom-metadata", showFAQsMetadataConfig);

			customerSupport.showFAQs(showFAQsConfig);
		}

		void OnGraphicsSettings(InputDetectable input)
		{
			// Graphics options default to off (0) when unset, unlike the audio toggles, which
			// default to on; any stored value above 0 counts as on.
			int savedSimpleGraphics = 0;
			if (PlayerPrefs.HasKey(PlayerPrefsInt.GFX_SIMPLE.key))
			{
				savedSimpleGraphics = PlayerPrefs.GetInt(PlayerPrefsInt.GFX_SIMPLE.key);
			}

			int savedBatterySave = 0;
			if (PlayerPrefs.HasKey(PlayerPrefsInt.GFX_BATTERY_SAVE.key))
			{
				savedBatterySave = PlayerPrefs.GetInt(PlayerPrefsInt.GFX_BATTERY_SAVE.key);
			}

			int savedLowRes = 0;
			if (PlayerPrefs.HasKey(PlayerPrefsInt.GFX_LOW_RES.key))
			{
				savedLowRes = PlayerPrefs.GetInt(PlayerPrefsInt.GFX_LOW_RES.key);
			}

			// The toggles are set before the panel is shown, so it opens with the saved values.
			view.UpdateGraphicsSettingsToggles(
				savedSimpleGraphics > 0,
				savedBatterySave > 0,
				savedLowRes > 0
			);

			view.ShowGraphicsSettings();
		}

		void OnLanguageSettings(InputDetectable input)
		{
			view.ShowLanguageSettings();
		}

		void OnCredits(InputDetectable input)
		{
			view.ShowCredits();
		}

		void OnDismissCredits(InputDetectable input)
		{
			view.ShowGeneralSettings();
		}

		void OnGraphicsSettingsClosed(InputDetectable input)
		{
			view.ShowGeneralSettings();
		}

		void OnLanguageSettingsClosed(InputDetectable input)
		{
			view.ShowGeneralSettings();
		}

		void OnTermsAndConditions(InputDetectable input)
		{
		}

		void OnPrivacyPolicy(InputDetectable input)
		{
			Application.OpenURL(GameProperties.supportPrivacyPolicyUrl);
		}

		void OnTermsOfService(InputDetectable input)
		{
			Application.OpenURL(GameProperties.supportTermsOfServiceUrl);
		}

		override public void OnRegister()
		{
			base.OnRegister();

			// Fills the build label and seeds the host and branch inputs from GameProperties;
			// UpdateLabel redraws the inputs after their value is set in code.
			view.buildVersionLabel.SetLabel(BundleVersion.version);

			view.serverHostInput.value = GameProperties.serverHost;
			view.serverHostInput.UpdateLabel();

			view.dataBranchInput.value = GameProperties.dataBranch;
			view.dataBranchInput.UpdateLabel();
		}

		public void DisplayGameCenterNativeDialog()
		{
			Logger.Log("Game Center - Goto settings", GameLoggerLevel.AUTHENTICATION);
			var title = Localization.Get("LOGIN_GC_GOTO_SETTINGS_TITLE");
			var message = Localization.Get("LOGIN_GC_GOTO_SETTINGS_MESSAGE");
			var okButtonText = Localization.Get("LOGIN_GC_GOTO_SETTINGS_OK");
			var cancelButtonText = Localization.Get("LOGIN_GC_GOTO_SETTINGS_CANCEL");
			// The dialog's result is passed to GoToGameCenterSettings.
			NativeUtil.CreateNativeDialog(title, message, okButtonText, cancelButtonText, this.GoToGameCenterSettings);
		}

		private void GoToGameCenterSettings(NativeDialogResult result)
		{
			// OK sets visitedSettings and opens a settings URL built from the app identifier; any
			// other result clears visitedSettings.
			var pressedOk = result == NativeDialogResult.OK;
			if (pressedOk)
			{
				visitedSettings = true;
				Logger.Log("Go To Game Center Setting - Pressed Yes", GameLoggerLevel.AUTHENTICATION);	

				Logger.Log(visitedSettings, GameLoggerLevel.AUTHENTICATION);
				string packageName = Application.identifier;
				string settings = "App-Prefs:root=GAMECENTER&path=" + packageName;
				Application.OpenURL(settings);
			}
			else
			{
				Logger.Log("Go To Game Center Setting - Pressed Nope", GameLoggerLevel.AUTHENTICATION);
				// Logs the previous value before it is reset to false.
				Logger.Log(visitedSettings, GameLoggerLevel.AUTHENTICATION);
				visitedSettings = false;
			}

		}
	}
}
