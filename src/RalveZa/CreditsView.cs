/*
 * Loads the credits text for the current language and scrolls it upward with a position tween.
 * When the localized bundle is missing, it falls back to the plain "credits" bundle. Once text has
 * been set, later enables skip loading.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.mediation.impl;
using TMPro;

namespace RalveZa {
    public class CreditsView : View {
		
		public TMP_Text	creditsLabel;
		public UIPanel creditsPanel;
		public TweenPosition scroller;
		
		[Inject]
		public IBundleService bundleService { get; set; }

		private bool loadedCredits = false;

		void OnEnable() {
		    StartCoroutine(LoadCreditsFile ());
		}

		IEnumerator LoadCreditsFile() {
			while (bundleService == null) {
				yield return null;
			}
			
			if (!loadedCredits) {
				// Load full object.
				string creditsToLoad = "credits";
				string selectedLanguage = Localization.language;
				// Example: language "fr" loads "credits_fr"; English uses "credits" directly.
				if (selectedLanguage != "en") {
					creditsToLoad = "credits_" + selectedLanguage;
				}
				
				bundleService.LoadBundle<TextAssetBundle>(creditsToLoad, false,
                    (string bundleName, TextAssetBundle textFileBundle) => {
						SetScrollerText (textFileBundle.textAsset.text);
					},				
					(string bundleName) =>
					{
						Logger.Warn("Could not find localized credits: Resources/Data/Credits/" + creditsToLoad);
                        bundleService.LoadBundle<TextAssetBundle>("credits", false,
                            (string name, TextAssetBundle textFileBundle) => {
						        SetScrollerText (textFileBundle.textAsset.text);
					        }
					    );
					}
				);
			}
		}

		private void SetScrollerText(string text) {
			creditsLabel.text = text;
			loadedCredits = true;

			var container = creditsLabel.GetComponent<TextContainer> ();
			// The distance covers the text height plus the panel height, so the text scrolls fully
			// through. The duration runs at 100 units per second: 1500 + 500 = 2000 takes 20
			// seconds.
			float totalDistance = container.height + creditsPanel.height;
			scroller.to = new Vector3 (0, scroller.from.y + totalDistance, 0);
			scroller.duration = totalDistance / 100.0f;
            scroller.ResetToBeginning();
            scroller.PlayForward();
		}
    }
}
