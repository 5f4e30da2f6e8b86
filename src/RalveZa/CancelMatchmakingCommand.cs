/*
 * Cancels matchmaking and returns the player to the menu. A local player's request uses the
 * matchmaker's callback form: success returns to the menu, and failure only releases the command.
 * Any other requester cancels directly and returns at once. Returning hides the match HUD with an
 * animation and clears speech. It then either exits the current match or pops to headquarters.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
	public class CancelMatchmakingCommand : Command
	{
		[Inject]
		public EnumCancelMatchmakingRequester requester { get; set; }
		
		[Inject]
		public BrickPlayAnimSignal brickPlayAnimSignal { get; set; }

		[Inject]
		public BrickClearSpeechSignal brickClearSpeechSignal { get; set; }
		
		[Inject]
		public INavigationService navigationService { get; set; }

		[Inject]
		public ExitMatchSignal exitMatchSignal { get; set; }

		[Inject]
		public IMatchmakerService matchmakerService { get; set; }
		
		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		public override void Execute()
		{
			// Released in FailedCancelMatch or at the end of GoBackToMenu, whichever path runs.
			Retain();
			
			if (requester == EnumCancelMatchmakingRequester.LocalPlayer)
			{
				matchmakerService.CancelMatchmakingRequest(match =>
				{
					SuccessCancelMatch();
				}, error =>
				{
					FailedCancelMatch();
				});
			}
			else // if app requests to cancel matchmaking
			{
				matchmakerService.CancelMatchmaking();
				GoBackToMenu();
			}
		}

		private void FailedCancelMatch()
		{
			Release();
		}

		private void SuccessCancelMatch()
		{
			GoBackToMenu();
		}

		private void GoBackToMenu()
		{
			brickPlayAnimSignal.Dispatch(BrickAnimID.MatchHudHide);
			brickClearSpeechSignal.Dispatch(BrickClearSpeechType.Hard);

			// When a match is loaded, leaving it goes through the exit-match signal. Otherwise
			// headquarters is shown directly.
			if (currentMatchService.currentMatch != null)
			{
				exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.CancelMatchMaker, null, null));
			}
			else
			{
				navigationService.PopToMainAndPushView(ViewId.HEADQUARTERS);
			}

			Release();
		}
	}
}
