/*
 * Relays clicks on the back button view as a Normal back-button dispatch, with at most one
 * dispatch per half-second window, and keeps the view's icon and placement in step with injected
 * signals and the current match. Listeners are registered through the base mediator, and placement
 * is set once when configuration is ready.
 */
using UnityEngine;
using System.Collections;

namespace RalveZa
{
	public class BackButtonMediator : ListenerMediator
	{
		[Inject]
		public BackButtonView view { get; set; }

		[Inject]
		public BackButtonClickedSignal backButtonClickedSignal { get; set; }
		[Inject]
		public BackButtonFunctionChangedSignal backButtonFunctionChangedSignal { get; set; }
		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		private const float MIN_DELAY = 0.5f; // Enforce half second delay between clicks

		private bool isBlocked = false; // Used along with the MIN_DELAY to enforce delay between clicks

		public BackButtonMediator()
		{
		}

		protected override void OnConfigReady()
		{
			// A non-null current match puts the button under the match-mode parent; otherwise it
			// goes under the UI-mode parent.
			view.SetButtonMatchPosition(currentMatchService.currentMatch != null);
		}

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			// Button
			RegisterListener(view.button.onClickedSignal, OnButtonClicked);
			RegisterListener(backButtonFunctionChangedSignal, view.SetButtonFunction);
		}

		private void OnButtonClicked(BasicButtonView input)
		{
			// Clicks that arrive while blocked are dropped, not queued; for example, clicks at
			// 0.0s and 0.3s dispatch once, and a click at 0.6s dispatches again.
			if(!isBlocked)
			{
				backButtonClickedSignal.Dispatch(BackButtonClickedCommand.EBackButtonType.Normal);
				isBlocked = true;
				StartCoroutine(WaitThenUnblock());
			}
		}

		private IEnumerator WaitThenUnblock()
		{
			// WaitForSeconds uses scaled time, so while Time.timeScale is zero the block is not
			// lifted.
			yield return new WaitForSeconds(MIN_DELAY);
			isBlocked = false;
		}
	}
}
