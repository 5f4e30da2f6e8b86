/*
 * Plays the unload by delegating to the UnloadComponentVisual on the carrying unit's view.
 * Afterwards it marks the unloaded unit and the carrier inactive when they can no longer move; the
 * two checks are independent, so both, either or neither may fire.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class UnloadUnitVisualPlayerCommand : MoveOrActUnitVisualCommand
	{
		[Inject]
		public IGameObjectService<UnitModel> unitViewService { get; set; }
		
		[Inject]
		public SetUnitToInactiveSignal setUnitToInactiveSignal { get; set; }
		
		public override IEnumerator PlayCommandVisuals(IPlayerCommandResult commandResult, PlayerCommandExecutionMode visualMode)
		{
			UnloadUnitCommandResult result = (UnloadUnitCommandResult)commandResult;
			
			var unitGo = unitViewService.GetGameObject(result.unit, false);
			var unitView = unitGo.GetComponent<UnitView>();
			var component = unitView.GetVisualComponent<UnloadComponentVisual>();

			// The component visuals finish before move state is checked.
			yield return component.PlayCommandVisuals(result, visualMode, this);

			if (!result.unloadedUnit.canMove())
			{
				setUnitToInactiveSignal.Dispatch(result.unloadedUnit);
			}
			if (!result.unit.canMove())
			{
				setUnitToInactiveSignal.Dispatch(result.unit);
			}
		}
	}
}
