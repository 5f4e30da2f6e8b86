/*
 * Logs its start, then dispatches AddCoreCamerasSignal before AddFpsSignal. The FPS counter is
 * parented under the UI camera, so that camera must exist first.
 */
using strange.extensions.command.impl;

namespace RalveZa {
	public class StartCoreCommand : Command {
		public StartCoreCommand ()
		{
		}

		[Inject]
		public AddCoreCamerasSignal addCoreCamerasSignal {get;set;}

		[Inject]
		public AddFpsSignal addFpsSignal {get;set;}

		public override void Execute()
		{
			Logger.Log("StartCoreCommand", null);

			addCoreCamerasSignal.Dispatch ();
			addFpsSignal.Dispatch ();
		}
	}
}
