/*
 * Holds the loadout screen's widgets and switches between two states: deploy button enabled with
 * the status label hidden, or deploy button disabled with the status label shown and the timer
 * label hidden.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa {
    public class MatchLoadoutView : View {
		public BasePresentableView viewPresentable;

		[Header("Deploy")]
		public BasicButtonView deployButton;
		public LocalizedLabel statusLabel;

		[Header("Deck Selection")]
		public BasePresentableView deckPresentable;
		public UnitCollectionView deckCollectionUnits;
		public BasicButtonView buttonPreviousCollection;
		public BasicButtonView buttonNextCollection;
		public LocalizedLabel deckNameLabel;

		[Header("Map fader")]
		public TweenAlpha mapFader;
		/// <summary>
		/// Seconds the mediator waits before starting the map fade.
		/// </summary>
		public float waitBeforeFade = 2;

		[Header("Loadout timer")]
		public LocalizedLabel loadoutTimeLable;

		public void PresentContent() {
			deployButton.SetButtonEnabled(true);
			HideStatusLabel();
		}

		public void HideContent() {
			deployButton.SetButtonEnabled(false);
			ShowStatusLabel();

			if(loadoutTimeLable != null) {
				loadoutTimeLable.gameObject.SetActive(false);
			}
		}

		public void HideStatusLabel() {
			statusLabel.gameObject.SetActive(false);
		}

		public void ShowStatusLabel() {
			statusLabel.gameObject.SetActive(true);
		}
	}
}
