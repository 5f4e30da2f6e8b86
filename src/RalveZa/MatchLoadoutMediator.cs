/*
 * Drives the pre-match loadout screen. It registers button and timer-signal listeners for the
 * view's lifetime and lets the player step through decks. It sends the current deck exactly once
 * per presentation, either when Deploy is clicked or when the loadout timer runs out. Each
 * presentation resets the deploy guard and runs a delayed fade-in of the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa {
	public class MatchLoadoutMediator : ListenerMediator {
		[Inject]
		public MatchLoadoutView view { get; set; }
		[Inject]
		public IUnitInventoryService unitInventoryService { get; set; }
		[Inject]
		public IFeatureLockingService featureLockingService {get;set;}
		[Inject]
		public UnitEquippedSignal unitEquippedSignal { get; set; }
		[Inject]
		public DeployLoadoutMatchSignal deployLoadoutMatchSignal { get; set; }
		[Inject]
		public IDeckCollectionService deckCollectionService { get; set; }

		[Inject]
		public MatchLoadoutTimerUpdatedSignal matchLoadoutTimerUpdatedSignal { get; set; }
		[Inject]
		public MatchLoadoutTimerTimedoutSignal matchLoadoutTimerTimedoutSignal { get; set; }
		[Inject]
		public MatchLoadoutTimerStoppedSignal matchLoadoutTimerStoppedSignal { get; set; }
		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		/// <summary>
		/// Guards Deploy so the deck is sent only once per presentation; OnPresenting resets it.
		/// </summary>
		private bool hasDeployed;

		/// <summary>
		/// Each listener is added on register and removed on remove, so no handler outlives the
		/// mediator.
		/// </summary>
		protected override void RegisterListeners() {
			base.RegisterListeners();

			RegisterListener(view.viewPresentable.onPresenting, OnPresenting, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
			RegisterListener(view.viewPresentable.onHiding, OnHiding, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
            
			// Listen for button clicks
			RegisterListener<BasicButtonView>(view.deployButton.onClickedSignal, OnDeployClicked, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
			RegisterListener<BasicButtonView>(view.buttonNextCollection.onClickedSignal, OnNextDeckSelected, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
			RegisterListener<BasicButtonView>(view.buttonPreviousCollection.onClickedSignal, OnPreviousDeckSelected, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);

			// Listen for signals
			RegisterListener(matchLoadoutTimerUpdatedSignal, OnMatchLoadoutTimerUpdated, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
			RegisterListener(matchLoadoutTimerTimedoutSignal, OnMatchLoadoutTimerTimedout, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
			RegisterListener(matchLoadoutTimerStoppedSignal, OnMatchLoadoutTimerStopped, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
		}

		void OnPresenting() {
			view.PresentContent();
			StartCoroutine(RunFaderToMaskMapLoad());
			// Reset here so that a re-presented screen can deploy again.
			hasDeployed = false;
		}

		void OnHiding() {
			view.HideContent();
		}

		void OnDeployClicked(BasicButtonView button) {
			Deploy();
		}

		/// <summary>
		/// A click and a timeout can both reach this method, but the guard means the signal carries
		/// the current deck only once.
		/// </summary>
		void Deploy() {
			if(!hasDeployed) {
				view.HideContent();
				view.ShowStatusLabel();
				deployLoadoutMatchSignal.Dispatch(deckCollectionService.currentDeck);
				hasDeployed = true;
			}
		}

		protected override void OnConfigReady() {
			base.OnConfigReady();

			view.deckNameLabel.SetLabel(deckCollectionService.currentDeck.deckName);

			RefreshDeckCollection();
		}

		void OnPreviousDeckSelected(BasicButtonView button) {
			deckCollectionService.SelectPreviousDeck();
			RefreshDeckCollection();
		}

		void OnNextDeckSelected(BasicButtonView button) {
			deckCollectionService.SelectNextDeck();
			RefreshDeckCollection();
		}

		/// <summary>
		/// Runs after every deck change, so the unit list and deck name always match
		/// deckCollectionService.currentDeck.
		/// </summary>
		void RefreshDeckCollection() {
			view.deckCollectionUnits.UpdateUnits(animatedSwitch: false);
			view.deckNameLabel.SetLabel(deckCollectionService.currentDeck.deckName);
		}

		/// <summary>
		/// The fader is reset and disabled while waiting waitBeforeFade seconds, then played
		/// forward.
		/// </summary>
		IEnumerator RunFaderToMaskMapLoad() {
			view.mapFader.ResetToBeginning();
			view.mapFader.enabled = false;
			yield return new WaitForSeconds(view.waitBeforeFade);
			view.mapFader.enabled = true;
			view.mapFader.PlayForward();
		}

		/// <summary>
		/// Static, so it is shared by every instance and kept between presentations.
		/// </summary>
		private static int lastTime = 0;
		void OnMatchLoadoutTimerUpdated(float time) {
			// Truncates to whole seconds, so updates at 4.9 and 4.2 both give 4 and only the first
			// one rewrites the label.
			int newTime = (int)time;
			if (lastTime != newTime) {
				lastTime = newTime;
				// Update the time
				if(view.loadoutTimeLable != null) {
					view.loadoutTimeLable.gameObject.SetActive(true);
					view.loadoutTimeLable.localizedText = newTime.ToString();
				}
			}
		}

		/// <summary>
		/// Forces the same guarded deploy as the button.
		/// </summary>
		void OnMatchLoadoutTimerTimedout() {
			Logger.Debug("OnMatchLoadoutTimerTimedout");
			Deploy();
		}

		void OnMatchLoadoutTimerStopped() {
			Logger.Debug("OnMatchLoadoutTimerStopped");
			if(view.loadoutTimeLable != null) {
				view.loadoutTimeLable.gameObject.SetActive(false);
			}
		}
	}
}
