/*
 * Runs the language settings panel. Each language input sets the matching toggle and starts a
 * timed switch. The switch covers the panel with a fader and wait indicator, disables all inputs,
 * saves the choice to PlayerPrefs, reloads localization data, passes the language to the Helpshift
 * SDK, and then re-enables the inputs. Either dismiss input deactivates the panel. On
 * registration, the toggles show the stored or device language.
 */
using UnityEngine;
using System.Collections;

using Helpshift;

namespace RalveZa
{
	public class LanguageSettingsMediator : ListenerMediator
	{
		[Inject]
		public LoadLocalizationDataSignal loadLocalizationDataSignal { get; set; }

		[Inject]
		public LanguageSettingsView view { get; set; }

		private BasePresentableView presentableCached;
		/// <summary>
		/// Looks the component up again on each call while it is still missing, and caches it once
		/// found.
		/// </summary>
		private BasePresentableView GetPresentableView()
		{
			if (presentableCached == null)
			{
				presentableCached = GetComponent<BasePresentableView>();
			}
			return presentableCached;
		}

		protected override void OnConfigReady()
		{
			base.OnConfigReady();
		}

		private void OnPresenting()
		{
		}

		private void OnHiding()
		{
		}

		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener(view.englishInputDetectable.inputClickSignal, OnLanguageSelection);
			RegisterListener(view.frenchInputDetectable.inputClickSignal, OnLanguageSelection);
			RegisterListener(view.italianInputDetectable.inputClickSignal, OnLanguageSelection);
			RegisterListener(view.germanInputDetectable.inputClickSignal, OnLanguageSelection);
			RegisterListener(view.spanishInputDetectable.inputClickSignal, OnLanguageSelection);

			RegisterListener(view.dismissButtonInputDetectable.inputClickSignal, OnDismiss);
			RegisterListener(view.dismissInputDetectable.inputClickSignal, OnDismiss);

			// The presenting and hiding listeners are attached only when the object has a
			// BasePresentableView.
			var presentableView = GetPresentableView();
			if (presentableView != null)
			{
				presentableView.onPresenting.AddListener(OnPresenting);
				presentableView.onHiding.AddListener(OnHiding);
			}
		}

		/// <summary>
		/// Each time the panel is enabled, inputs are re-enabled and the fader and indicator are
		/// hidden. This clears any state left from a switch that did not finish.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();

			SetLanguageButtonsActive(true);
			if (view.switchFader != null)
			{
				view.switchFader.SetVisible(false, false, null, true);
			}
			if (view.switchWaitIndicator != null)
			{
				view.switchWaitIndicator.SetActive(false);
			}
		}

		/// <summary>
		/// Turns on exactly the toggle of the pressed input. An input with no language match falls
		/// back to English.
		/// </summary>
		private void OnLanguageSelection(InputDetectable input)
		{
			view.englishToggle.value = (input == view.englishInputDetectable);
			view.frenchToggle.value = (input == view.frenchInputDetectable);
			view.italianToggle.value = (input == view.italianInputDetectable);
			view.germanToggle.value = (input == view.germanInputDetectable);
			view.spanishToggle.value = (input == view.spanishInputDetectable);
			
			if (input == view.englishInputDetectable)
			{
				StartCoroutine(ChangeLanguage("en"));
			}
			else if (input == view.frenchInputDetectable)
			{
				StartCoroutine(ChangeLanguage("fr"));
			}
			else if (input == view.italianInputDetectable)
			{
				StartCoroutine(ChangeLanguage("it"));
			}
			else if (input == view.germanInputDetectable)
			{
				StartCoroutine(ChangeLanguage("de"));
			}
			else if (input == view.spanishInputDetectable)
			{
				StartCoroutine(ChangeLanguage("es"));
			}
			else
			{
				StartCoroutine(ChangeLanguage("en"));
			}
		}

		/// <summary>
		/// Includes both dismiss inputs, so the panel cannot be closed during a switch.
		/// Deactivating it would stop the running coroutine.
		/// </summary>
		private void SetLanguageButtonsActive(bool active)
		{
			view.englishInputDetectable.GetComponent<Collider>().enabled = active;
			view.frenchInputDetectable.GetComponent<Collider>().enabled = active;
			view.italianInputDetectable.GetComponent<Collider>().enabled = active;
			view.germanInputDetectable.GetComponent<Collider>().enabled = active;
			view.spanishInputDetectable.GetComponent<Collider>().enabled = active;
			view.dismissButtonInputDetectable.GetComponent<Collider>().enabled = active;
			view.dismissInputDetectable.GetComponent<Collider>().enabled = active;
		}

		/// <summary>
		/// Splits switchDelay into two halves, one before saving and one after. With the default
		/// 0.5, the screen stays covered for 0.25 seconds, then fades out over the next 0.25.
		/// </summary>
		IEnumerator ChangeLanguage(string newLanguage)
		{
			// Picking the language already stored, or the device language when none is stored,
			// does nothing.
			if (newLanguage == PlayerPrefs.GetString("Language", GetLocalePlugin.GetCurrentLanguage()))
			{
				yield break;
			}

			Logger.Log("Switching language to: " + newLanguage, GameLoggerLevel.UI);

			if (view.switchFader != null)
			{
				view.switchFader.SetVisible(true);
			}
			if (view.switchWaitIndicator != null)
			{
				view.switchWaitIndicator.SetActive(true);
			}
			SetLanguageButtonsActive(false);

			yield return new WaitForSeconds(view.switchDelay*0.5f);

			PlayerPrefs.SetString("Language", newLanguage);
			PlayerPrefs.Save();
			// The language is saved before the dispatch, so the reload can read the new value.
			loadLocalizationDataSignal.Dispatch();

			if (view.switchFader != null)
			{
				view.switchFader.SetVisible(false);
			}

			yield return new WaitForSeconds(view.switchDelay*0.5f);

			if (view.switchWaitIndicator != null)
			{
				view.switchWaitIndicator.SetActive(false);
			}
			SetLanguageButtonsActive(true);

			Helpshift.HelpshiftSdk _support = Helpshift.HelpshiftSdk.getInstance();
			_support.setSDKLanguage(newLanguage);
		}

		private void OnDismiss(InputDetectable input)
		{
			gameObject.SetActive(false);
		}

		public override void OnRegister()
		{
			base.OnRegister();

			// If the stored code is not one of the five handled here, no toggle is on.
			string currentLanguage = PlayerPrefs.GetString("Language", GetLocalePlugin.GetCurrentLanguage());
			view.englishToggle.value = (currentLanguage == "en");
			view.frenchToggle.value = (currentLanguage == "fr");
			view.italianToggle.value = (currentLanguage == "it");
			view.germanToggle.value = (currentLanguage == "de");
			view.spanishToggle.value = (currentLanguage == "es");
		}
	}
}
