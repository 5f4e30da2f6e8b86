/*
 * Pushes the puzzle battle view and, once the push completes, sets on it the mission looked up by
 * the injected id, plus its locked and done flags.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace RalveZa
{
	public class ShowPuzzleMatchCommand : Command 
	{
		[Inject]
		public PuzzleMissionStateData stateDataParam { get; set; }

		[Inject]
		public INavigationService navigationService { get; set; }

		[Inject]
		public IMissionDataProvider missionData { get; set; }

		public override void Execute() {
			// Keeps the command and its injected state data alive until the push callback calls
			// Release.
			Retain();

			navigationService.PushView<PuzzleMatchView>(ViewId.PUZZLE_BATTLE)
				.Then((PuzzleMatchView puzzleView) =>
				{
					puzzleView.associatedMission.Value = missionData[stateDataParam.missionId];
					puzzleView.isLocked = stateDataParam.isLocked;
					puzzleView.isDone = stateDataParam.isDone;
					Release();
				});
		}
	}
}
