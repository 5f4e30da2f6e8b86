/*
 * Holds the settings screen's references, which are assigned on the Unity object, and exposes them
 * to GameSettingsMediator. Its Show* methods switch between four panels, leaving exactly one of
 * general, graphics, language and credits active. OnServerHostUpdated and OnDataBranchUpdated turn
 * input edits into signals that the mediator persists. SetFacebookLoginStatus and
 * SetPlatformLoginStatus swap the logged-in and logged-out groups, and each time the object is
 * enabled it goes back to the general panel.
 */
using RalveZa;
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.signal.impl;
using TMPro;

namespace RalveZa
{
	public class GameSettingsView :View
	{
		/// <summary>
		/// The mediator presents dialogPresentable whenever mainPresentable starts presenting.
		/// </summary>
		public BasePresentableView mainPresentable;
		public BasePresentableView dialogPresentable;

		public InputDetectable SoundFxInputDetectable;
		public InputDetectable MusicInputDetectable;
		public InputDetectable NotificationsInputDetectable;
		public InputDetectable TutorialResetInputDetectable;
		public InputDetectable customerSupportInputDetectable;
		public InputDetectable termsAndConditionsInputDetectable;
		public InputDetectable privacyPolicysInputDetectable;
		public InputDetectable termsOfServiceInputDetectable;
		public InputDetectable SendCustomerSupportInput;
		public InputDetectable FoceCrashInput;

		public GameObject GeneralSettingsGO;
		public GameObject CustomerSupportGO;
		public GameObject GraphicsSettingsGO;
		public GameObject LanguageSettingsGO;
		public GameObject NotificationSettingsGO;
		public GameObject NotificationCheckmarkGO;
		public GameObject CreditsGO;

		public UIInput serverHostInput;
		public UIInput dataBranchInput;
		public UIInput customerSupportTextInput;
		public LocalizedLabel loginNameLabel;
		public LocalizedLabel buildVersionLabel;

		public UIToggle soundCheckbox;
		public UIToggle musicCheckbox;
		public UIToggle notificationsCheckbox;

		public InputDetectable graphicsSettingsInputDetectable;
		public MatchGraphicsSettingsView graphicsSettingsView;

		public InputDetectable languageSettingsInputDetectable;
		public LanguageSettingsView languageSettingsView;
		public TMP_Text creditsLabel;
		public InputDetectable creditsInputDetectable;
		public InputDetectable creditsDismissInputDetectable;

		/// <summary>
		/// Created when the field is initialized, so the mediator can register on them before any
		/// edit is made.
		/// </summary>
		public Signal<string> serverHostChangedSignal = new Signal<string>();
		public Signal<string> dataBranchChangedSignal = new Signal<string>();

		public UIToggle dofCheckbox;
		public UIToggle colorCorrectCheckbox;
		public GameObject debugButtons;
		public GameObject battlesMenuButton;

		public LocalizedLabel facebookLoggedInAsName;
		public GameObject facebookLoggedIn;
		public GameObject facebookLoggedOut;
		public InputDetectable facebookLoginInputDetectable;
		public InputDetectable facebookLogoutInputDetectable;

		public LocalizedLabel platformLoggedInAsName;
		public GameObject platformLoggedIn;
		public GameObject platformLoggedInSymboleGooglePlay;
		public GameObject platformLoggedInSymboleGameCenter;
		public GameObject platformLoggedOut;
		public GameObject platformLoggedOutSymboleGooglePlay;
		public GameObject platformLoggedOutSymboleGameCenter;
		public InputDetectable platformLoginInputDetectable;
		public InputDetectable platformLogoutInputDetectable;

		protected override void Awake()
		{
			base.Awake();
			// Anchors this widget to the main view's GameObject with zero offsets on all four
			// sides.
			GetComponent<UIWidget>().SetAnchor(UIPrefabDataBase.ViewByViewId(ViewId.MAINVIEW).view.gameObject, 0, 0, 0, 0);
		}

		/// <summary>
		/// Sends the input's current value; GameSettingsMediator stores it in GameProperties and
		/// PlayerPrefs.
		/// </summary>
		public void OnServerHostUpdated()
		{
			serverHostChangedSignal.Dispatch(serverHostInput.value);
		}

		public void OnDataBranchUpdated()
		{
			dataBranchChangedSignal.Dispatch(dataBranchInput.value);
		}

		public void ShowGeneralSettings()
		{
			// Only these four panels are switched; CustomerSupportGO and NotificationSettingsGO
			// are left as they are.
			GeneralSettingsGO.SetActive(true);
			GraphicsSettingsGO.SetActive(false);
			LanguageSettingsGO.SetActive(false);
			CreditsGO.SetActive(false);
		}

		public void ShowGraphicsSettings()
		{
			GeneralSettingsGO.SetActive(false);
			GraphicsSettingsGO.SetActive(true);
			LanguageSettingsGO.SetActive(false);
			CreditsGO.SetActive(false);
		}

		public void ShowLanguageSettings()
		{
			GeneralSettingsGO.SetActive(false);
			GraphicsSettingsGO.SetActive(false);
			LanguageSettingsGO.SetActive(true);
			CreditsGO.SetActive(false);
		}

		public void ShowCredits()
		{
			GeneralSettingsGO.SetActive(false);
			GraphicsSettingsGO.SetActive(false);
			LanguageSettingsGO.SetActive(false);
			CreditsGO.SetActive(true);
		}

		protected void OnEnable()
		{
			// Debug buttons and the battles menu button follow GameProperties flags each time the
			// screen is enabled, and it always reopens on the general panel.
			debugButtons.SetActive(GameProperties.debugSettingsMenu);
			battlesMenuButton.SetActive(GameProperties.battlesMenuInSettings);
			ShowGeneralSettings();
		}

		public void UpdateGraphicsSettingsToggles(bool simpleGraphics, bool batterySave, bool lowRes)
		{
			// Sets the three checkboxes only; the panel itself is shown separately by
			// ShowGraphicsSettings.
			graphicsSettingsView.simpleGraphicsCheckbox.value = simpleGraphics;
			graphicsSettingsView.batterySaveCheckbox.value = batterySave;
			graphicsSettingsView.lowResCheckbox.value = lowRes;
		}

		public void SetFacebookLoginStatus(bool loggedIn, string username)
		{
			if (loggedIn)
			{
				facebookLoggedIn.SetActive(true);
				facebookLoggedInAsName.SetLabel(username);
				facebookLoggedOut.SetActive(false);
			}
			else
			{
				facebookLoggedIn.SetActive(false);
				// When logged out the name label is cleared, so a previous username is not left
				// behind.
				facebookLoggedInAsName.SetLabel(string.Empty);
				facebookLoggedOut.SetActive(true);
			}
		}

		public void SetPlatformLoginStatus(bool loggedIn, string username)
		{
			if (loggedIn)
			{
				// In both states the Google Play symbol is shown and the Game Center symbol
				// hidden, and only the symbols in the group being shown are set.
				platformLoggedIn.SetActive(true);
				platformLoggedInAsName.SetLabel(username);
				platformLoggedInSymboleGooglePlay.SetActive(true);
				platformLoggedInSymboleGameCenter.SetActive(false);
				platformLoggedOut.SetActive(false);
			}
			else
			{
				platformLoggedIn.SetActive(false);
				platformLoggedInAsName.SetLabel(string.Empty);
				platformLoggedOutSymboleGooglePlay.SetActive(true);
				platformLoggedOutSymboleGameCenter.SetActive(false);
				platformLoggedOut.SetActive(true);
			}
		}
	}
}
