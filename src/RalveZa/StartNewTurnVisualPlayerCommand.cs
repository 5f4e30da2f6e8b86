/*
 * Plays the start-of-turn visuals. It may switch to gameplay, then plays each destroyed unit's
 * death with the camera brought to it. It runs the new-turn extension points, starts each unit's
 * OnPostNewTurn visual and counts down view-side stun. Finally it signals the local player's turn
 * and waits for the delayed unit kills.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
	public class StartNewTurnVisualPlayerCommand : VisualPlayerCommand
	{
		[Inject]
		public IGameObjectService<UnitModel> unitViewService { get; set; }        
		[Inject]
		public IMatchCameraService matchCameraService { get; set; }
		[Inject]
		public IDestroyUnitVisualHelperService destroyUnitHelperService { get; set; }
		[Inject]
		public TransitionToMatchGameplaySignal transitionToMatchGameplaySignal { get; set; }
		[Inject]
		public OnNewTurnVisualExtensionPoint onNewTurnVisualExtensionPoint  { get; set; }
		[Inject]
		public HackyOnNewTurnVisualExtensionPoint hackyOnNewTurnModelExtensionPoint { get; set; }
		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }
		[Inject]
		public IMatchPlayers matchPlayers { get; set; }
		[Inject]
		public LocalPlayerTurnStartedSignal localPlayerTurnStartedSignal { get; set; }

		public override IEnumerator PlayCommandVisuals(IPlayerCommandResult commandResult, PlayerCommandExecutionMode visualMode)
		{
			var result = (StartNewTurnPlayerCommandResult)commandResult;

			//don't transition to GameplayState if it's our first turn
			if (currentMatchService.currentMatch.state.currentTurn > 0 &&
				string.IsNullOrEmpty(currentMatchService.currentMatch.winnerId))
			{
				transitionToMatchGameplaySignal.Dispatch();
			}

			foreach (DestroyUnitPlayerHelperCommandResult unitDestroyed in result.unitsDestroyed)
			{
				// Units whose game object is gone are skipped. The camera moves, and is waited on
				// frame by frame, only when the tile is outside the focus area.
				var unitGO = unitViewService.GetGameObject(unitDestroyed.unit, false);
				if (unitGO == null)
					continue;

				if (!matchCameraService.IsInFocusArea(unitDestroyed.unit.currentTile))
				{
					matchCameraService.CenterOnto(unitDestroyed.unit.currentTile);
					while (!matchCameraService.IsFocusDone())
					{
						yield return null;
					}
				}

				UnitView unitView = unitGO.GetComponent<UnitView>();
				// The death animation finishes before the unit is removed without animation.
				yield return StartCoroutine(unitView.PlayDestroyedAnimCoroutine(false, 0.0f));
                destroyUnitHelperService.PlayWithoutAnim(unitDestroyed);
			}

			// The synchronous extension point is dispatched before the coroutine one is played and
			// awaited.
			hackyOnNewTurnModelExtensionPoint.Dispatch(commandResult.extensionData);

			yield return StartCoroutine(onNewTurnVisualExtensionPoint.Play(commandResult.extensionData));

			UpdateComponentResultsOnPostNewTurn(result);

			MatchModel currentMatch = currentMatchService.currentMatch;
			// Compares ids, so the signal fires only when the current player is the local one.
			bool isLocalPlayersTurn = matchPlayers.localPlayer.id == currentMatch.state.currentPlayerState.id;
			if(isLocalPlayersTurn)
			{
				localPlayerTurnStartedSignal.Dispatch();
			}

			yield return destroyUnitHelperService.DelayKillUnits();
		}

		private void UpdateComponentResultsOnPostNewTurn(StartNewTurnPlayerCommandResult result)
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
			// Units loaded into another unit are skipped entirely, including the stun countdown.
			if (!componentResultForUnit.unit.isLoadedIntoUnit)
			{
				var unitGO = unitViewService.GetGameObject(componentResultForUnit.unit);
				if (unitGO != null)
				{
					UnitView unitView = unitGO.GetComponent<UnitView>();
					ComponentResult componentResult = componentResultForUnit.componentResult;

					ICommandComponentVisual visual;
					if (unitView.commandComponentVisualDictionary.TryGetValue(componentResult.componentType, out visual))
					{
						// Started without waiting, so it overlaps the rest of the turn start.
						StartCoroutine(visual.OnPostNewTurn(componentResult));
					}
					else
					{
						Logger.Error("Missing CombatComponent to handle result for (OnPostAttackPerTarget): " + componentResult.componentType.id);
					}

					// Stun counts down only on turns of a player other than the unit's owner,
					// clamped at 0. For example, 2 becomes 1 and the unit is dispatched as
					// inactive; 1 becomes 0 and neuromancerDeathDamage is reset to -1.
					if (unitView.stunnedTurnsLeft > 0 && !string.Equals(currentMatchService.currentMatch.state.currentPlayerState.id, unitView.associatedUnit.owner.id))
					{
						unitView.stunnedTurnsLeft = Mathf.Max(unitView.stunnedTurnsLeft - 1, 0);
						if (unitView.stunnedTurnsLeft <= 0)
						{
							unitView.neuromancerDeathDamage = -1;
						}
						else
						{
							unitView.setUnitToInactiveSignal.Dispatch(unitView.associatedUnit);
						}
					}
				}
			}
		}
	}
}
