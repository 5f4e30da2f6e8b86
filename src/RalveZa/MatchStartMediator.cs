/*
 * Plays the match-start intro. It reads the current match to label both players, tints each
 * player's first senso with its chosen color and skin, then runs a timed coroutine. That coroutine
 * hides the loading screen, starts both attack animations, plays the outro, returns the sensos to
 * idle and pops the modal view.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace RalveZa {
	public class MatchStartMediator : ListenerMediator {
		[Inject]
		public MatchStartView view { get; set; }
        [Inject]
        public IUserModel userModel { get; set; }
        [Inject]
		public ICurrentMatchService currentMatchService { get; set; }
		[Inject]
		public IPlayerColorService playerColorService { get; set; }
		[Inject]
		public IUnitDataProvider unitData { get; set; }
		[Inject]
		public INavigationService navigationService { get; set; }

		[Inject]
		public HideLoadingScreenSignal hideLoadingScreenSignal { get; set; }

        [Inject]
        public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }

        protected override void OnConfigReady() {
			base.OnConfigReady();

			// Setup view data
			var mm = currentMatchService.currentMatch;
			var localPlayerId = userModel.id;
			// The opponent is looked up from the local user's id, and both ids index the players
			// and settings.
			var opponentPlayerId = mm.players.GetOpponent(localPlayerId).id;

			view.localName.SetLabel(mm.players[localPlayerId].name);
			view.opponentName.SetLabel(mm.players[opponentPlayerId].name);
			
			var localColor = playerColorService.colorOptions[mm.settings.playerMatchSettings[localPlayerId].selectedColorIndex];
			var remoteColor = playerColorService.colorOptions[mm.settings.playerMatchSettings[opponentPlayerId].selectedColorIndex];

			var localSenso = mm.settings.playerMatchSettings[localPlayerId].unitDeck.sensoClasses[0];
			// Finds the unit data whose class matches the first senso class in that player's deck.
			var localUnit = Enumerable.FirstOrDefault(unitData.allSensos, senso => senso.Value.unitClass == localSenso).Value;
			view.localSenso.Init(unitData.skinVisualLookup[localUnit.selectedOrDefaultSkin], localColor, correctAltitude: true);

			var remoteSenso = mm.settings.playerMatchSettings[opponentPlayerId].unitDeck.sensoClasses[0];
			var remoteUnit = Enumerable.FirstOrDefault(unitData.allSensos, senso => senso.Value.unitClass == remoteSenso).Value;
			view.opponentSenso.Init(unitData.skinVisualLookup[remoteUnit.selectedOrDefaultSkin], remoteColor, correctAltitude: true);

			// Mute effects combining anim windups with sounds
			view.swordShieldAnimator.gameObject.SetActive(false);
			view.mainAnimator.enabled = false;

			// Run everything
			RunAnimations();
		}

		/// <summary>
		/// Starts the sequence as a coroutine on this mediator.
		/// </summary>
		private void RunAnimations() {
			StartCoroutine(RunAnimationSequence());
		}

		private IEnumerator RunAnimationSequence() {
			hideLoadingScreenSignal.Dispatch();
			brickSetVisibilitySignal.Dispatch(false);
			view.swordShieldAnimator.gameObject.SetActive(true);
            view.swordShieldAnimator.SetBool("hide", false);
            view.mainAnimator.enabled = true;

            // The view's durations are measured from the start of the sequence, so each wait is a
            // difference. With the defaults 1, 3 and 4 seconds, the waits are 1, then 2, then 1.
            yield return new WaitForSeconds(view.durationUntilAttackAnimations);

            // Start the sensos weapons rahh ( @^u^@ )
            StartCoroutine(RunSensoAnimWhenPossible(view.localSenso));
            StartCoroutine(RunSensoAnimWhenPossible(view.opponentSenso));

            yield return new WaitForSeconds(view.durationUntilOutro - view.durationUntilAttackAnimations);
			
			view.swordShieldAnimator.SetBool("hide", true);

			yield return new WaitForSeconds(view.totalDuration - view.durationUntilOutro);

            // Stop attack weapons sound FX by returning to idle
            if(view.localSenso.unitAnimator != null) {
                view.localSenso.unitAnimator.SetBool("on_match_start", false);
            }

            if (view.opponentSenso.unitAnimator != null) {
                view.opponentSenso.unitAnimator.SetBool("on_match_start", false);
            }

            // Closing the modal view ends the intro after the full totalDuration.
            navigationService.PopModalView();
		}

        /// <summary>
        /// Polls once per frame until the model's animator exists, because the model may still be
        /// loading.
        /// </summary>
        private IEnumerator RunSensoAnimWhenPossible(UnitModelScalerView model) {
            while(model.unitAnimator == null) {
                yield return null;
            }

            // AlwaysAnimate keeps the animation running even when the model is off screen.
            model.unitAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            model.unitAnimator.SetBool("on_match_start", true);
        }
	}
}
