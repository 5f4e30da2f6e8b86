/*
 * Shows a cancel button once a cancel callback is set, and hides it on click, activation or
 * cancellation. A click invokes the stored callback with a null action and true, then dispatches
 * clickedOutsidePlayAreaSignal.
 */
using System;

namespace RalveZa
{
	public class SuperPowerCancelButtonMediator : ListenerMediator
	{
		[Inject]
		public SuperPowerCancelButtonView view { get; set; }

		[Inject]
		public SetSuperPowerCancelSignal setSuperPowerCancelSignal { get; set; }

		[Inject]
		public SuperPowerActivatedSignal superPowerActivatedSignal { get; set; }

		[Inject]
		public SuperPowerActivatedInfoSignal superPowerActivatedInfoSignal { get; set; }

		[Inject]
		public ClickedOutsidePlayAreaSignal clickedOutsidePlayAreaSignal { get; set; }

		[Inject]
		public SuperPowerWasCancelledSignal superPowerWasCancelledSignal { get; set; }

		/// <summary>
		/// Holds the last callback received; it is not cleared after a click, so a later click
		/// reuses it.
		/// </summary>
		private Action<IMatchAction, bool> cancelAction;

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			RegisterListener<BasicButtonView>(view.button.onClickedSignal, OnButtonClicked);
			RegisterListener<IMatchAction, Action<IMatchAction, bool>>(setSuperPowerCancelSignal, OnSetCancelButton);
			RegisterListener<string, int>(superPowerActivatedInfoSignal, OnSuperPowerActivated);
			RegisterListener(superPowerWasCancelledSignal, OnSuperPowerCancelled);
		}

		protected override void OnConfigReady()
		{
			base.OnConfigReady();

			// The button stays hidden until a cancel callback arrives.
			view.SetVisible(false);
		}

		private void OnButtonClicked(BasicButtonView button)
		{
			if (cancelAction != null)
			{
				IMatchAction action = null;
				cancelAction(action, true);
			}

			clickedOutsidePlayAreaSignal.Dispatch();
			view.SetVisible(false);
		}

		private void OnSuperPowerActivated(string id, int initialPoints)
		{
			view.SetVisible(false);
		}

		private void OnSuperPowerCancelled()
		{
			view.SetVisible(false);
		}

		private void OnSetCancelButton(IMatchAction action, Action<IMatchAction, bool> callback)
		{
			// Only the callback is kept; the action argument is discarded.
			cancelAction = callback;
			view.SetVisible(true);
		}
	}
}
