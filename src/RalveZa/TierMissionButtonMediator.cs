
/*
 * Connects a mission button to gameplay: a click clears its new marker and dispatches the mission
 * id with its locked and done flags to open the puzzle match, and once any puzzle starts the
 * button is disabled.
 */
namespace RalveZa {
	public class TierMissionButtonMediator : ListenerMediator
	{
		[Inject]
		public TierMissionButtonView view { get; set; }

		[Inject]
		public ShowPuzzleMatchSignal showPracticeMatchSignal { get; set; }

		[Inject]
		public PuzzleStartedSignal puzzleStartedSignal { get; set; }

		protected override void RegisterListeners ()
		{
			base.RegisterListener<BasicButtonView> (view.baseButton.onClickedSignal, OnButtonClick);
			base.RegisterListener (puzzleStartedSignal, OnPuzzleStarted);
		}

		void OnButtonClick (BasicButtonView button)
		{
			view.SetNew (false);
			showPracticeMatchSignal.Dispatch(new PuzzleMissionStateData( view.isLocked, view.isDone,view.missionId));
		}

		void OnPuzzleStarted() {
			view.baseButton.SetButtonEnabled(false);
		}

	}
}
