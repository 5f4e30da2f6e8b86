/*
 * Plays the visuals of a unit's effect component in response to command lifecycle hooks: heal and
 * damage applied to units or buildings, its cooldown timer and self-destruction. The sync,
 * pre-end-turn and post-new-turn hooks run UpdateEffectComponentResult. That method triggers the
 * unit's special animation and starts one delayed coroutine per heal or damage effect. Sync,
 * pre-end-turn and post-create also refresh the cooldown indicator. The delayed coroutines find
 * the affected object's view, play its heal or damage animation and update its indicator. The
 * damage coroutine also forwards nested results to the target's per-attack visuals and plays any
 * destruction.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
	public class EffectComponentVisual : ComponentVisual, ICommandComponentVisual
	{
		[Inject] public IUnitIndicatorsService unitIndicatorsService { get; set; }
		[Inject] public IDestroyUnitVisualHelperService destroyUnitHelperService { get; set; }
		[Inject] public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
		[Inject] public IGameObjectService<BuildingModel> buidlingGameObjectService { get; set; }
		[Inject] public IMatchHudService matchHudService { get; set; }


		/// <summary>
		/// Shown only when the unit's effect model heals, decided once in OnPostCreate.
		/// </summary>
		public GameObject visualMesh;

		/// <summary>
		/// Used as the delay for both the heal and the damage visuals.
		/// </summary>
		public float healVisualDelay = 0.5f;

		public override ComponentType GetComponentType()
		{
			return ComponentType.EFFECT;
		}

		public override IEnumerator OnSync(ComponentResult componentResult)
		{
			UpdateEffectComponentResult(componentResult);

			UpdateCooldown(componentResult);

			yield break;

		}

		public IEnumerator OnPostAttack(ComponentResult componentResult)
		{
			yield break;
		}

		public IEnumerator OnPostMovePreAttack(ComponentResult componentResult)
		{
			yield break;
		}

		public IEnumerator OnPostMove(ComponentResult componentResult)
		{
			yield break;
		}

		public IEnumerator OnPreEndTurn(ComponentResult componentResult)
		{
			UpdateEffectComponentResult(componentResult);

			UpdateCooldown(componentResult);

			yield break;
		}

		public IEnumerator OnPostNewTurn(ComponentResult componentResult)
		{
			UpdateEffectComponentResult(componentResult);

			yield break;
		}

		public IEnumerator OnPostCreate(ComponentResult componentResult)
		{
			UpdateCooldown(componentResult);

			EffectComponentModel model = unitView.associatedUnit.GetComponent<EffectComponentModel>();

			if (model != null)
			{
				// A heal of zero or less hides the mesh. Without an effect model, the mesh keeps
				// whatever state it already had.
				visualMesh.SetActive(model.heal > 0);
			}

			yield break;
		}

		public IEnumerator OnPostLoad(ComponentResult componentResult)
		{
			yield break;
		}

		public IEnumerator OnPostUnloadTarget(ComponentResult componentResult)
		{
			yield break;
		}

		public IEnumerator OnPostUnloadSource(ComponentResult componentResult)
		{
			yield break;
		}

		private void UpdateCooldown(ComponentResult componentResult)
		{
			// Expects an EffectComponentResult; the as cast gives null for any other type.
			EffectComponentResult effectComponentResult = componentResult as EffectComponentResult;

			// A counter below zero hides the timer, while zero or more shows it. For example, a
			// counter of 2 shows the timer reading 2.
			bool showCooldownIndicator = effectComponentResult.coolDownCounter >= 0;

			unitIndicatorsService.SetTimerIndicator(unitView.associatedUnit,
				effectComponentResult.coolDownCounter, showCooldownIndicator);
		}


		// This only really makes sense if every effect hits its target. Otherwise we could show healing health bars but not
		//  have anything damaged or show healing on -13 units, etc. Effect components should have consistent targeting so
		//  this shouldn't really be an issue.
		private void UpdateEffectComponentResult(ComponentResult componentResult)
		{
			EffectComponentResult effectComponentResult = componentResult as EffectComponentResult;

			// The special animation fires on every call, even when the result holds no effects.
			unitView.animator.SetTrigger("on_action_special");

			foreach (Effect effect in effectComponentResult.effectOnUnits)
			{
				if (effect is MedicEffect)
				{
					// Each effect gets its own coroutine, so all of them appear together after the
					// same delay rather than one after another.
					StartCoroutine(ShowHealEffectsAfterDelay((MedicEffect)effect, healVisualDelay));
				}
				if (effect is DamageEffect)
				{
					StartCoroutine(ShowDamageEffectsAfterDelay((DamageEffect)effect, healVisualDelay));
				}
			}
			
			// Self-destruction plays at once, without waiting for the delayed effect coroutines,
			// and this unit's view is handed to the helper's delayed-kill list.
			if (effectComponentResult.selfDestroy != null)
			{
				destroyUnitHelperService.PlayWithoutAnim(effectComponentResult.selfDestroy);
				destroyUnitHelperService.AddUnitToDelayKill(this.unitView);
			}
		}

		private IEnumerator ShowHealEffectsAfterDelay(MedicEffect effect, float delay)
		{
			yield return new WaitForSeconds(delay);
			
			// Buildings are found through the effect's building reference; other units are found
			// through the unit game object service.
			var unitGo = effect.unit.isBuilding ?
				buidlingGameObjectService.GetGameObject(effect.buildingHack) :
				unitGameObjectService.GetGameObject(effect.unit);

			PlayHealEffect(unitGo, effect);
		}

		/// <summary>
		/// Static so callers can pass an already resolved object. Only non-building units play the
		/// heal animation, but both show a "+heal" number (for example "+3") and refresh their
		/// indicators with the new hp.
		/// </summary>
		public static void PlayHealEffect(GameObject unitGo, MedicEffect effect)
		{
			UnitIndicator unitIndicator;
			
			if (effect.unit.isBuilding)
			{
				BuildingView buildingView = unitGo.GetComponent<BuildingView>();
				unitIndicator = buildingView.unitIndicator;
			}
			else
			{
				UnitView unitView = unitGo.GetComponent<UnitView>();
				unitIndicator = unitView.unitIndicator;

				unitView.PlayHealEffect();
			}
			
			unitIndicator.indicatorsOnTile.damageIndicator.Init("+" + effect.heal, string.Empty, false, false, false, true);

			// Show damage/heal indicator
			unitIndicator.UpdateAllIndicators(effect.newHp);
		}

		private IEnumerator ShowDamageEffectsAfterDelay(DamageEffect effect, float delay)
		{
			yield return new WaitForSeconds(delay);
			
			GameObject unitGo;
			UnitIndicator unitIndicator;
			
			if (effect.unit.isBuilding)
			{
				unitGo = buidlingGameObjectService.GetGameObject(effect.buildingHack);
				BuildingView buildingView = unitGo.GetComponent<BuildingView>();
				unitIndicator = buildingView.unitIndicator;
				buildingView.PlayDamagedAnim(effect.newHp, effect.attackResult.totalDamage);
				
				// If checking for HQ health
				PlayerStateModel owner = buildingView.associatedUnit.owner;
				// When the damaged building is its owner's HQ, the HUD health bar is updated too.
				// The pre-damage hp is rebuilt as new hp plus damage, for example 7 + 3 = 10
				// falling to 7.
				BuildingModel hq = owner.Hq;
				if (buildingView.associatedBuilding == hq)
				{
					HudPlayerContainerView hudPlayerContainerView = matchHudService.hudView.GetPlayerContainerView(owner);
					hudPlayerContainerView.healthBar.UpdateHealth(effect.newHp + effect.attackResult.totalDamage, effect.newHp);
				}
			}
			else
			{
				unitGo = unitGameObjectService.GetGameObject(effect.unit);
				UnitView unitView = unitGo.GetComponent<UnitView>();
				unitIndicator = unitView.unitIndicator;
				unitView.PlayDamagedAnim(effect.newHp, effect.attackResult.totalDamage);
			}
			
			unitIndicatorsService.ShowDamageInfo(effect.unit, effect.attackResult.totalDamage);
			
			// If the damage was blocked, but the armor broke show the shield crack instead of the indicator
			ArmorComponentModel armor = effect.unit.GetComponent<ArmorComponentModel>();
			
			if (armor != null && effect.attackResult.totalDamage == 0)
			{
				unitIndicator.indicatorsOnTile.attackPreviewIcons.ShowShieldBreak(armor.hasRecharge);
			}
			else
			{
				unitIndicator.indicatorsOnTile.damageIndicator.Init("-" + effect.attackResult.totalDamage, string.Empty);
			}
			
			// Show damage/heal indicator
			unitIndicator.UpdateAllIndicators(effect.newHp);
			
			// Each component result on the damaged target goes to the matching per-attack visual's
			// OnPostAttackOnTarget. If no visual matches, the result is logged and skipped. For
			// buildings, the view is found from the terrain of the unit's current tile.
			foreach (ComponentResult componentResult in effect.damageAffectedTarget.targetComponentResults) {
				IPerAttackComponentVisual combatComponentVisual;
					
				if (!effect.unit.isBuilding) {
					UnitView unitView = unitGameObjectService.GetGameObject(effect.unit).GetComponent<UnitView>();
					if (unitView.combatComponentVisualDictionary.TryGetValue(componentResult.componentType, out combatComponentVisual)) {
						StartCoroutine(combatComponentVisual.OnPostAttackOnTarget(componentResult));
					}
					else {
						Logger.Error( "Missing CombatComponent to handle result for (OnPostAttackPerTarget): " + componentResult.componentType );
					}
				}
				else {
					BuildingView buildingView = buidlingGameObjectService.GetGameObject(effect.unit.currentTile.terrain as BuildingModel).GetComponent<BuildingView>();
					if (buildingView.combatComponentVisualDictionary.TryGetValue(componentResult.componentType, out combatComponentVisual)) {
						StartCoroutine(combatComponentVisual.OnPostAttackOnTarget(componentResult));
					}
					else {
						Logger.Error( "Missing CombatComponent to handle result for (OnPostAttackPerTarget): " + componentResult.componentType );
					}
				}
			}
					
			// Kill Dead Units
			if (effect.damageAffectedTarget.targetDestroyed != null)
			{
				// Destroyed targets are removed without a death animation.
				destroyUnitHelperService.PlayWithoutAnim(effect.damageAffectedTarget.targetDestroyed);
			}
		}
	}
}
