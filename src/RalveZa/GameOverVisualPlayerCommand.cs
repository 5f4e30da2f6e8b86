/*
 * Sets the "on_victory" animator trigger on each celebrating unit, then finishes in the same frame
 * without waiting for the animations.
 */
using System.Collections;


namespace RalveZa
{
	public class GameOverVisualPlayerCommand : VisualPlayerCommand
	{
		[Inject]
		public IGameObjectService<UnitModel> unitGameObjectService { get; set; }

		public override IEnumerator PlayCommandVisuals(IPlayerCommandResult commandResult, PlayerCommandExecutionMode visualMode)
		{
			var result = (GameOverCommandResult)commandResult;
			foreach (UnitModel unit in result.unitsCelebrating)
			{
				var unitGO = unitGameObjectService.GetGameObject(unit);
				var unitView = unitGO.GetComponent<UnitView>();
				unitView.animator.SetTrigger("on_victory");
			}

			yield break;
		}
	}
}
