/*
 * Plays the wait command. It runs the unit's movement visual, marks the unit inactive if
 * exhausted, and then resolves each affected target into a unit or building view to play damage or
 * destroy animations, HQ health-bar updates and post-attack component visuals. PlayCommandVisuals
 * stores the result and fills the view lists that PlayDamagedAnimations reads, so the helpers
 * depend on it running first. The animations are started but not awaited, so the coroutine ends
 * before they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class WaitUnitVisualPlayerCommand : MoveOrActUnitVisualCommand
	{
		/// <summary>
		/// Result of the current run, shared with the helper methods.
		/// </summary>
		private WaitUnitPlayerCommandResult waitResult;
		
		[Inject]
		public IGameObjectService<UnitModel> unitGameObjectService { get; set; }

		[Inject]
		public IGameObjectService<BuildingModel> buildingGameObjectService { get; set; }
		
		/// <summary>
		/// The same service type as unitGameObjectService; this one looks up the acting unit and
		/// the other looks up targets.
		/// </summary>
		[Inject]
		public IGameObjectService<UnitModel> unitViewService { get; set; }
		
		[Inject]
		public SetUnitToInactiveSignal setUnitToInactiveSignal { get; set; }
		
		[Inject]
		public IDestroyUnitVisualHelperService destroyUnitHelperService { get; set; }

		[Inject]
		public IMatchHudService matchHudService { get; set; }
		
		protected List<UnitView> targetUnitViews;
		protected List<BuildingView> targetBuildingViews;
		protected List<GamePieceView> targetGamePieceViews;

		public override IEnumerator PlayCommandVisuals(IPlayerCommandResult commandResult, PlayerCommandExecutionMode visualMode)
		{
			waitResult = (WaitUnitPlayerCommandResult)commandResult;

			var unitGo = unitViewService.GetGameObject(waitResult.unit, false);
			var unitView = unitGo.GetComponent<UnitView>();
			var component = unitView.GetVisualComponent<MovementComponentVisual>();

			// The movement visual is awaited before the exhaustion check.
			yield return component.PlayCommandVisuals(waitResult, visualMode, this);
			
			if (waitResult.unit.isExhausted())
			{
				setUnitToInactiveSignal.Dispatch(waitResult.unit);
			}

			// The lists are rebuilt on every run, so views from an earlier run are not replayed;
			// an empty affectedTargets leaves them empty.
			targetUnitViews = new List<UnitView>();
			targetBuildingViews = new List<BuildingView>();
			targetGamePieceViews = new List<GamePieceView>();

			foreach (var affectedTarget in waitResult.affectedTargets)
			{
				if (affectedTarget.targetUnit.isBuilding)
				{
					var targetBuildingView = buildingGameObjectService.GetGameObject(affectedTarget.targetBuilding, false).GetComponent<BuildingView>();
					targetGamePieceViews.Add(targetBuildingView);
					targetBuildingViews.Add(targetBuildingView);
				}
				else
				{
					var targetUnitView = unitGameObjectService.GetGameObject(affectedTarget.targetUnit, false).GetComponent<UnitView>();
					targetGamePieceViews.Add(targetUnitView);
					targetUnitViews.Add(targetUnitView);
				}
			}

			PlayDamagedAnimations();
		}

		/// <summary>
		/// Each view is matched by uid to its AffectedTarget. A destroyed target plays its destroy
		/// animation and death handling; otherwise the damage animation shows the health lost, e.g.
		/// 10 down to 3 shows 7.
		/// </summary>
		private void PlayDamagedAnimations()
		{
			if (targetUnitViews != null)
			{
				foreach (var targetUnitView in targetUnitViews)
				{
					var affectedTarget = waitResult.affectedTargets.Find(at => at.targetUnit.uid == targetUnitView.associatedUnit.uid);

					if (affectedTarget.targetDestroyed != null)
					{
						// Play Dying Anim
						StartCoroutine(targetUnitView.PlayDestroyedAnimCoroutine(false, 0f));
						// Play Death SoundFx and trigger Post Death Components from isolated singleton service visual handler
						destroyUnitHelperService.PlayWithoutAnim(affectedTarget.targetDestroyed);
					}
					else
					{
						// Play Damaged Anim
						StartCoroutine(targetUnitView.PlayDamagedAnimCoroutine(affectedTarget.targetUnitFinalHealth, affectedTarget.targetUnitInitialHealth - affectedTarget.targetUnitFinalHealth, false, 0f));
					}

					// Play Post Attack Components
					CombatComponentsPostAttackPerTarget(affectedTarget);
				}
			}

			if (targetBuildingViews != null)
			{
				foreach (var targetBuildingView in targetBuildingViews)
				{
					// Buildings are matched through the uid of the unit tied to the view's
					// building.
					var affectedTarget = waitResult.affectedTargets.Find(at => at.targetUnit.uid == targetBuildingView.associatedBuilding.associatedUnitBuilding.uid);

					if (affectedTarget.targetDestroyed != null)
					{
						// Play Dying Anim
						StartCoroutine(targetBuildingView.PlayDestroyedAnimCoroutine(false, 0f));
						// Play Death SoundFx and trigger Post Death Components from isolated singleton service visual handler
						destroyUnitHelperService.PlayWithoutAnim(affectedTarget.targetDestroyed);
					}
					else
					{
						// Play Damaged Anim
						StartCoroutine(targetBuildingView.PlayDamagedAnimCoroutine(affectedTarget.targetUnitFinalHealth, affectedTarget.targetUnitInitialHealth - affectedTarget.targetUnitFinalHealth, false, 0f));
					}

					// For an HQ, the owner's HUD health bar moves from initial to final health,
					// truncated to int.
					if (targetBuildingView.associatedUnit.unitClass == GameProperties.CLASS_HQ_NAME)
					{
						var targetPlayer = targetBuildingView.associatedUnit.owner;
						var hudPlayerContainerView = matchHudService.hudView.GetPlayerContainerView(targetPlayer);
						hudPlayerContainerView.healthBar.UpdateHealth(
							(int)affectedTarget.targetUnitInitialHealth,
							(int)affectedTarget.targetUnitFinalHealth,
							true);
					}

					// Play Post Attack Components
					CombatComponentsPostAttackPerTarget(affectedTarget);
				}
			}
		}

		/// <summary>
		/// For each component result, starts the post-attack coroutine of the visual registered for
		/// that type on the target's view; a missing visual is logged and skipped.
		/// </summary>
		private void CombatComponentsPostAttackPerTarget(AffectedTarget affectedTarget)
		{
			foreach (var componentResult in affectedTarget.targetComponentResults)
			{
				IPerAttackComponentVisual perAttackComponentVisual;

				if (!affectedTarget.targetUnit.isBuilding)
				{
					var attackedGameObject = unitGameObjectService.GetGameObject(affectedTarget.targetUnit, false);
					var attackedUnitView = attackedGameObject.GetComponent<UnitView>();
					if (attackedUnitView.combatComponentVisualDictionary.TryGetValue(componentResult.componentType, out perAttackComponentVisual))
					{
						StartCoroutine(perAttackComponentVisual.OnPostAttackOnTarget(componentResult));
					}
					else
					{
						Logger.Error("Missing CombatComponent to handle result for (OnPostAttackPerTarget): " + componentResult.componentType);
					}
				}
				else
				{
					// The building view is reached through the building that is the terrain of the
					// target unit's current tile.
					var attackedBuilding = affectedTarget.targetUnit.currentTile.terrain as BuildingModel;
					var attackedGameObject = buildingGameObjectService.GetGameObject(attackedBuilding, false);
					var attackedBuildingView = attackedGameObject.GetComponent<BuildingView>();

					if (attackedBuildingView.combatComponentVisualDictionary.TryGetValue(componentResult.componentType, out perAttackComponentVisual))
					{
						StartCoroutine(perAttackComponentVisual.OnPostAttackOnTarget(componentResult));
					}
					else
					{
						Logger.Error("Missing CombatComponent to handle result for (OnPostAttackPerTarget): " + componentResult.componentType);
					}
				}
			}
		}
	}
}
