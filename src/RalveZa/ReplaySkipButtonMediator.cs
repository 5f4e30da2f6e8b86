/*
 * Shows a skip button while a replay plays and hides it when playback ends or is skipped. When
 * playback starts, it enables generic input for the match group and installs a filter that singles
 * out the skip button. On skip it shows a loading tip, cancels playback and runs the completion
 * path at once, which clears the filter and hides the button.
 */
using UnityEngine;

namespace RalveZa
{
	public class ReplaySkipButtonMediator : ListenerMediator
	{
		[Inject]
		public ReplaySkipButtonView view { get; set; }

		[Inject]
		public NonPlayerControllerStartedSignal nonPlayerControllerStartedSignal { get; set; }

		[Inject]
		public AllPlaybackCommandsCompleteSignal allPlaybackCommandsCompleteSignal { get; set; }

		[Inject]
		public IPlaybackController playbackController { get; set; }

		[Inject]
		public IInputService inputService { get; set; }

		[Inject]
		public BrickSetSpeechSignal brickSetSpeechSignal { get; set; }

		[Inject]
		public ITipsService tipsService { get; set; }

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			// These two listeners are tied to the enable and disable events, unlike the click
			// listener.
			RegisterListener(nonPlayerControllerStartedSignal, OnPlaybackStarted, ListenerMediationEvent.ON_ENABLE, ListenerMediationEvent.ON_DISABLE);
			RegisterListener(allPlaybackCommandsCompleteSignal, OnPlaybackCompleted, ListenerMediationEvent.ON_ENABLE, ListenerMediationEvent.ON_DISABLE);
			RegisterListener(view.m_skipInputDetectable.inputClickSignal, OnSkipButtonClicked);
		}

		private void OnSkipButtonClicked(InputDetectable inputDetectable)
		{
			brickSetSpeechSignal.Dispatch(new BrickSpeechParams("LOADING", tipsService.generalTip.body, 0f));

			playbackController.CancelPlayback();

			// Runs the completion handler directly instead of waiting for the complete signal.
			OnPlaybackCompleted();
		}

		private void OnPlaybackStarted()
		{
			// When the controller isn't in playback, nothing happens, so the button and filter
			// stay off.
			if (playbackController.isPlayback)
			{
				inputService.SetInputState(true, InputStateFlags.Generic, "MATCH_INPUT_GROUP");
				inputService.SetInputFilter(OnObjectClicked);

				view.Show();
			}
		}

		private bool OnObjectClicked(GameObject gameObject)
		{
			// Returns false for the skip button's object and true for any other object.
			if (gameObject == view.m_skipInputDetectable.gameObject)
			{
				return false;
			}

			return true;
		}

		private void OnPlaybackCompleted()
		{
			inputService.ClearCurrentFilter();

			view.Hide();
		}
	}
}
