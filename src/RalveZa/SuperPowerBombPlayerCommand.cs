/*
 * Resolves the bomb super power. Every unit hostile to the building's owner, on tiles within the
 * component's aoe offset of the target tile, takes nrOfSalvos rounds of damage from the building's
 * associated unit. Execute gathers the targets, and UnitAttack repeats ResolveAttack once per
 * salvo. ResolveAttack and ResolveAttackForTarget build one AffectedTarget per live unit, while
 * AttackUnit applies the damage. Only after all salvos does Execute flatten the per-salvo targets
 * and run destruction for units no longer alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	public class SuperPowerBombPlayerCommand : BaseSuperPowerPlayerCommand<SuperPowerBombCommandResult, SuperPowerBombComponentModel>
	{
		[Inject]
		public IDestroyUnitHelperService destroyUnitHelperService { get; set; }
		[Inject]
		public ICombatCalculations combatCalculations { get; set; }

		public int targetTileUid { get; private set; }

		/// <summary>
		/// The string deserializer calls this after reading the super power fields. It returns
		/// this, so the call can be returned directly.
		/// </summary>
		public SuperPowerBombPlayerCommand Init(int targetTile)
		{
			targetTileUid = targetTile;
			return this;
		}

		protected override SuperPowerBombCommandResult Execute(MatchModel match, SuperPowerBombCommandResult result)
		{
			SuperPowerBombComponentModel component = (SuperPowerBombComponentModel)result.baseSuperPowerComponent;
			TileModel targetTile = match.map.grid.GetTileByUid(targetTileUid);
			result.targetTile = targetTile;
			result.affectedTiles = match.map.grid.GetTilesByOffset(targetTile.position, component.aoe);

			// We filter only the TileModel objects that have a unit and that unit is an enemy unit
			List<UnitModel> targetUnits = result.affectedTiles.Where(t => t.unit != null && t.unit.IsEnemy(result.building.owner)).Select(t => t.unit).ToList();

			// The attacker is the unit tied to the casting building. Its owner is credited with
			// the damage and is passed to the destroy service.
			UnitModel attackerUnit = result.building.associatedUnitBuilding;
			List<AttackUnitCommandPerAttackResult> attackCommandResults = UnitAttack(attackerUnit, targetUnits, component);

			result.attackUnitCommandPerAttackResult.AddRange(attackCommandResults);

			// Lists every owner unit that is not loaded into another unit and not of class
			// SENSO_KILLSTREAK, whether or not anything died.
			result.unitsCelebratingOnKill = result.building.owner.units.Where(u => !u.isLoadedIntoUnit && u.unitClass != "SENSO_KILLSTREAK").ToList();

			// Units destroyed, building damaged, etc ... flattened into a list
			result.affectedTargets = result.attackUnitCommandPerAttackResult.SelectMany(r => r.affectedTargets).ReplaceDistinctBy((at) => at.targetUnit).ToList();

			// Destruction waits until every salvo has landed. Each entry whose unit is dead gets a
			// destroy result, and entries for living units get null.
			foreach (AffectedTarget affectedTarget in result.affectedTargets)
			{
				UnitModel targetUnit = affectedTarget.targetUnit;
				affectedTarget.targetDestroyed = targetUnit.isAlive ? null : destroyUnitHelperService.Execute(attackerUnit.owner, targetUnit, result, false);
			}

			// Reports how many enemy units were found in the area at the start, including any the
			// salvos killed.
			BattleCoreInjections.singletons.matchTrackEventService.HandleUnitDamageUnitFromAOE(attackerUnit, targetUnits.Count, false);

			return result;
		}

		protected List<AttackUnitCommandPerAttackResult> UnitAttack(UnitModel attackerUnit, List<UnitModel> targetUnits, SuperPowerBombComponentModel component)
		{
			List<AttackUnitCommandPerAttackResult> attackCommandResults = new List<AttackUnitCommandPerAttackResult>();
			// Each salvo is a separate pass over the same target list. Example: with 2 salvos and
			// a target that dies to its first hit, only the first salvo's result holds an entry
			// for it.
			for (int i = 0; i < component.nrOfSalvos; i++)
			{
				AttackUnitCommandPerAttackResult attackCommandPerAttackResult = ResolveAttack(attackerUnit, component, targetUnits);
				attackCommandResults.Add(attackCommandPerAttackResult);
			}

			return attackCommandResults;
		}

		protected AttackUnitCommandPerAttackResult ResolveAttack(UnitModel attackingUnit, SuperPowerBombComponentModel bombComponent, List<UnitModel> targetUnits)
		{
			AttackUnitCommandPerAttackResult attackCommandPerAttackResult = new AttackUnitCommandPerAttackResult();

			foreach (UnitModel targetUnit in targetUnits)
			{
				// Skipping dead units is what stops later salvos from hitting units already
				// killed.
				if (targetUnit.isAlive)
				{
					AffectedTarget affectedTarget = ResolveAttackForTarget(attackingUnit, targetUnit, bombComponent);

					// Apply equipped perks
					foreach (IPerAttackComponentModel perAttackComponent in targetUnit.GetPerAttackComponents())
					{
						// Perks on the target are triggered with a null first argument, and only
						// non-null results are kept.
						ComponentResult componentResult = perAttackComponent.OnPostAttackOnTarget(null, targetUnit, false, false);
						if (componentResult != null)
						{
							affectedTarget.targetComponentResults.Add(componentResult);
						}
					}

					attackCommandPerAttackResult.affectedTargets.Add(affectedTarget);
				}
			}

			return attackCommandPerAttackResult;
		}

		protected AffectedTarget ResolveAttackForTarget(UnitModel attackingUnit, UnitModel targetUnit, SuperPowerBombComponentModel bombComponent)
		{
			AffectedTarget affectedTarget = new AffectedTarget();
			affectedTarget.targetUnit = targetUnit;
			// The building comes from the tile's terrain only when the unit counts as a building.
			// Terrain of any other type also gives null.
			affectedTarget.targetBuilding = targetUnit.isBuilding ? targetUnit.currentTile.terrain as BuildingModel : null;
			affectedTarget.targetOwner = targetUnit.owner;
			// Health is captured here, before AttackUnit changes it.
			affectedTarget.attackerUnitInitialHealth = attackingUnit.hp;

			affectedTarget.targetUnitInitialHealth = targetUnit.hp;
			affectedTarget.targetTile = targetUnit.currentTile;

			AttackUnit(attackingUnit, targetUnit, bombComponent, affectedTarget);

			return affectedTarget;
		}

		private void AttackUnit(UnitModel attackingUnit, UnitModel targetUnit, SuperPowerBombComponentModel bombComponent, AffectedTarget affectedTarget)
		{
			// Buildings take damageBuilding and other units take damage. The chosen raw value goes
			// through CalculateAttackResult, and only its finalDamage is applied and credited to
			// the owner's stats.
			int attackDamage = targetUnit.isBuilding ? bombComponent.damageBuilding : bombComponent.damage;
			AttackDamageResult damageResult = combatCalculations.CalculateAttackResult(attackDamage, targetUnit, true);
			attackingUnit.owner.stats.AddDamage(damageResult.finalDamage);
			targetUnit.ApplyDamage(damageResult.finalDamage);
			affectedTarget.attackDamageResult = damageResult;
			affectedTarget.targetUnitFinalHealth = targetUnit.hp;
			affectedTarget.attackerUnitFinalHealth = attackingUnit.hp;

			// The tracking event receives the raw attackDamage, not the calculated final damage.
			BattleCoreInjections.singletons.matchTrackEventService.HandleDamageToUnit(attackingUnit.owner, targetUnit, attackDamage);
		}
	}
}
