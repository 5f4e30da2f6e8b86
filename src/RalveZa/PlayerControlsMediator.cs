/*
 * Shows the player controls only while entity selection is enabled. A visibility signal asking to
 * show is ignored until selection is enabled, while a request to hide always goes through. The
 * suspension signal toggles the root container separately from this.
 */
using UnityEngine;

namespace RalveZa
{
	public class PlayerControlsMediator : ListenerMediator
	{
		[Inject]
		public PlayerControlsView view { get; set; }

		[Inject]
		public EntitySelectionEnabled entitySelectionEnabled { get; set; }
		[Inject]
		public EntitySelectionDisabled entitySelectionDisabled { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public SetPlayerControlsVisibilitySignal setPlayerControlsVisibilitySignal { get; set; }

		[Inject]
		public SetPlayerControlsSuspendedSignal setPlayerControlsSuspendedSignal { get; set; }

		/// <summary>
		/// Gates ShowControls only; hiding never checks it.
		/// </summary>
		private bool isEntitySelectionEnabled = false;

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			RegisterListener(entitySelectionEnabled, OnEntitySelectionEnabled);
			RegisterListener(entitySelectionDisabled, OnEntitySelectionDisabled);

			RegisterListener(setPlayerControlsVisibilitySignal, OnSetVisibility);
			RegisterListener(setPlayerControlsSuspendedSignal, OnSetSuspension);
		}

		private void OnSetVisibility(bool newState)
		{
			if (newState)
			{
				ShowControls();
			}
			else
			{
				HideControls();
			}
		}

		private void OnSetSuspension(bool newState)
		{
			view.SetSuspended(newState);
		}

		private void OnEntitySelectionEnabled()
		{
			isEntitySelectionEnabled = true;
			ShowControls();
		}

		private void OnEntitySelectionDisabled()
		{
			// Hides before clearing the flag; the order doesn't matter because HideControls
			// doesn't read the flag.
			HideControls();
			isEntitySelectionEnabled = false;
		}

		private void ShowControls()
		{
			if (isEntitySelectionEnabled)
			{
				view.ShowControls();
			}
		}

		private void HideControls()
		{
			view.HideControls();
		}
	}
}
