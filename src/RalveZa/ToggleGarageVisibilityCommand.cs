/*
 * Shows or hides the garage scene by passing its visibility coroutine to the operation executor,
 * so the change may finish after Execute returns.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
	public class ToggleGarageVisibilityCommand : Command
	{
		public ToggleGarageVisibilityCommand() { }

		[Inject]
		public bool paramVisible { get; set; }

		[Inject]
		public IOperationExecutor executor { get; set; }

		public override void Execute() {
			var scene = BackgroundScenes.sensoGarage;
			executor.Execute(scene.SetVisibilityCoroutine(paramVisible));
		}
	}
}
