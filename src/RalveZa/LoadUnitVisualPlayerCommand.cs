/*
 * Plays the load visuals by finding the loading unit's view and handing the whole result to its
 * LoadComponentVisual. It waits for that component and passes this command along as well.
 */
using System.Collections;

namespace RalveZa
{
	public class LoadUnitVisualPlayerCommand : MoveOrActUnitVisualCommand
	{
		[Inject]
		public IGameObjectService<UnitModel> unitViewService { get; set; }

		public override IEnumerator PlayCommandVisuals(IPlayerCommandResult commandResult, PlayerCommandExecutionMode visualMode)
		{
			var result = (LoadUnitCommandResult)commandResult;
			var unitGo = unitViewService.GetGameObject(result.unit, false);
			var unitView = unitGo.GetComponent<UnitView>();

			var component = unitView.GetVisualComponent<LoadComponentVisual>();
			yield return component.PlayCommandVisuals(result, visualMode, this);
		}
	}
}
