/*
 * Shows or hides the campaign map by passing its visibility coroutine to the operation executor,
 * so the change may finish after Execute returns.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
	public class ToggleCampaignVisibilityCommand : Command
	{
		public ToggleCampaignVisibilityCommand() { }

		[Inject]
		public bool paramVisible { get; set; }

		[Inject]
		public IOperationExecutor executor { get; set; }

		public override void Execute() {
			var scene = BackgroundScenes.campaignMap;
			executor.Execute(scene.SetVisibilityCoroutine(paramVisible));
		}
	}
}
