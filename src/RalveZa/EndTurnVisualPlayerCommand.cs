/*
 * Plays the end-of-turn visuals. Each unit's component result has its OnPreEndTurn visual started,
 * the current player's units first and then the opponent's. The damage exchange display and the
 * unit info panel are then hidden. The command finishes only after the delayed unit kills have
 * played out.
 */
using System.Collections;


namespace RalveZa
{
	public class EndTurnVisualPlayerCommand : VisualPlayerCommand
	{
		[Inject]
		public UnitInfoPanelSignal unitInfoPanelSignal { get; set; }        
		[Inject]
		public SetDamageExchangeSignal setDamageExchangeSignal { get; set; }

		[Inject]
		public IGameObjectService<UnitModel> unitViewService { get; set; }

		[Inject]
		public IDestroyUnitVisualHelperService destroyUnitHelperService { get; set; }

		public override IEnumerator PlayCommandVisuals(IPlayerCommandResult commandResult, PlayerCommandExecutionMode visualMode)
		{
			UpdateComponentResultsOnPreEndTurn(commandResult as EndTurnPlayerCommandResult);

			SetDamageExchangeSignalParams signalParams = new SetDamageExchangeSignalParams(false);
			setDamageExchangeSignal.Dispatch(signalParams);

			unitInfoPanelSignal.Dispatch(null, false);

			// PlayCommandVisuals does not return until DelayKillUnits completes.
			yield return destroyUnitHelperService.DelayKillUnits();
		}

		private void UpdateComponentResultsOnPreEndTurn(EndTurnPlayerCommandResult result)
		{
			foreach (var componentResultForUnit in result.componentResultForCurrentPlayerUnits)
			{
				UpdateComponentResultForUnit(componentResultForUnit);
			}
			foreach (var componentResultForUnit in result.componentResultForOpponentPlayerUnits)
			{
				UpdateComponentResultForUnit(componentResultForUnit);
			}
		}

		private void UpdateComponentResultForUnit(ComponentResultForUnit componentResultForUnit)
		{
			var unitGO = unitViewService.GetGameObject(componentResultForUnit.unit);
			// Units without a game object are skipped. A component type with no registered visual
			// is logged as an error rather than thrown.
			if(unitGO != null)
			{
				UnitView unitView = unitGO.GetComponent<UnitView>();
				ComponentResult componentResult = componentResultForUnit.componentResult;

				ICommandComponentVisual visual;
				if (unitView.commandComponentVisualDictionary.TryGetValue(componentResult.componentType, out visual))
				{
					// Started but not awaited, so the end-turn command does not wait for these
					// visuals.
					StartCoroutine(visual.OnPreEndTurn(componentResult));
				}
				else
				{
					Logger.Error("Missing CombatComponent to handle result for (OnPreEndTurn): " + componentResult.componentType.id);
				}
			}
		}
	}
}
