using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// Wait: the unit ends its move. If it has point-blank AOE charges left, it first damages
	/// adjacent enemies.
	/// </summary>
	public class WaitUnitPlayerCommand : BaseMoveOrActUnitPlayerCommand
	{
		public MatchModel match;
		public WaitUnitPlayerCommandResult result;
		[Inject]
		public IDestroyUnitHelperService destroyUnitHelperService { get; set; }

		public WaitUnitPlayerCommand Init()
		{
			return this;
		}

		public override IPlayerCommandResult Execute(MatchModel match)
		{
			this.match = match;

			UnitModel unit = unitModelFactory.GetModel(selectedUnitUid);

			MovementComponentModel moveComponent = unit.GetComponent<MovementComponentModel>();
			UnitDeployComponentModel unitDeployComponent = unit.GetComponent<UnitDeployComponentModel>();
			AttackComponentModel attackComponent = unit.GetComponent<AttackComponentModel>();

			// The wait position is the last uid in the path, so pathUids must not be empty.
			TileModel fromTile = match.map.grid.GetTileByUid(pathUids[pathUids.Count - 1]);
			GridModel grid = match.map.grid;
			TileModelCollection adjacentTiles = grid.GetAdjacentTiles(fromTile.position);

			result = new WaitUnitPlayerCommandResult();

			// We filter only the TileModel objects that have a unit and that unit is an enemy unit
			List<UnitModel> adjacentTargetUnits = adjacentTiles.Where(t => t.unit != null && t.unit.IsEnemy(unit.owner)).Select(t => t.unit).ToList();

			// One charge is used per wait, and only when the attack component has charges.
			if (attackComponent != null && attackComponent.pbaoeCharges > 0)
			{
				//We assume the AOE damages all adjacent tiles, otherwise I'd have to write more checks which I want to avoid for the moment!!!!!
				ResolveAttack(match, unit, adjacentTargetUnits, result.affectedTargets);

				foreach (AffectedTarget affectedTarget in result.affectedTargets)
				{
					UnitModel targetUnit = affectedTarget.targetUnit;
					affectedTarget.targetDestroyed = targetUnit.isAlive ? null : destroyUnitHelperService.Execute(unit.owner, targetUnit, result, false);
					BattleCoreLogger.Log("UNIT KILLED = " + targetUnit.isAlive, BattleCoreLoggerType.Unknown);
				}

				attackComponent.pbaoeCharges--;
			}

			// This is reported even when no AOE was fired, with the count of adjacent enemies.
			BattleCoreInjections.singletons.matchTrackEventService.HandleUnitDamageUnitFromAOE(unit, adjacentTargetUnits.Count, false);

			// Movement runs after the AOE and receives the same result object.
			return moveComponent.Execute(match, this, result);
		}

		// this is replicated in BaseAttackUnitPlayerCommand - a lot of the code could be pulled out into a sort of AttackComponent.cs
		// to get around the need for C# to require 2 base classes (BaseMoveOrActUnitPlayerCommand, BaseAttackUnitPlayerCommand).
		protected void ResolveAttack(MatchModel match, UnitModel attackingUnit, List<UnitModel> targetUnits, List<AffectedTarget> affectedTargets)
		{
			foreach (UnitModel targetUnit in targetUnits)
			{
				if (targetUnit.isAlive)
				{
					AffectedTarget affectedTarget = ResolveAttackForTarget(attackingUnit, targetUnit);
					// Apply equipped perks
					foreach (IPerAttackComponentModel perAttackComponent in targetUnit.GetPerAttackComponents())
					{
						ComponentResult componentResult = perAttackComponent.OnPostAttackOnTarget(null, targetUnit, false, false);
						if (componentResult != null)
						{
							affectedTarget.targetComponentResults.Add(componentResult);
						}
					}
					affectedTargets.Add(affectedTarget);
				}
			}
		}

		//Since we roll our own AttackUnitPlayerCommand command the Waiter has to cast its own Execute
		protected AffectedTarget ResolveAttackForTarget(UnitModel attackingUnit, UnitModel targetUnit)
		{
			AffectedTarget affectedTarget = new AffectedTarget();
			affectedTarget.targetUnit = targetUnit;
			affectedTarget.targetBuilding = targetUnit.isBuilding ? targetUnit.currentTile.terrain as BuildingModel : null;
			affectedTarget.targetOwner = targetUnit.owner;
			affectedTarget.attackerUnitInitialHealth = attackingUnit.hp;

			affectedTarget.targetUnitInitialHealth = targetUnit.hp;
			affectedTarget.targetTile = targetUnit.currentTile;

			AttackUnit(attackingUnit, targetUnit, affectedTarget);

			BattleCoreLogger.Log($"Resolve AOE {affectedTarget.targetUnit} -- HEALTH: {affectedTarget.targetUnitFinalHealth}", BattleCoreLoggerType.Unknown);

			return affectedTarget;
		}

		private void AttackUnit(UnitModel attackingUnit, UnitModel targetUnit, AffectedTarget affectedTarget)
		{
			//Using component damages rather than those of the unit, since attacking units can switch weapons
			AttackComponentModel component = attackingUnit.GetComponent<AttackComponentModel>();
			int attackDamage = component.damage;
			// Damage is scaled by a percentage for buildings or for other units. Example: damage
			// 10 with pbaoeDamagePct 0.5 gives 5.
			attackDamage = Mathf.RoundToInt(targetUnit.isBuilding ? attackDamage * component.pbaoeBuildingDamagePct : attackDamage * component.pbaoeDamagePct);

			AttackDamageResult damageResult = combatCalculations.CalculateAttackResult(Mathf.RoundToInt(attackDamage), targetUnit, true);
			attackingUnit.owner.stats.AddDamage(damageResult.finalDamage);
			targetUnit.ApplyDamage(damageResult.finalDamage);
			affectedTarget.attackDamageResult = damageResult;
			affectedTarget.targetUnitFinalHealth = targetUnit.hp;
			affectedTarget.attackerUnitFinalHealth = attackingUnit.hp;

			// Tracking receives the scaled damage from before combat calculation.
			BattleCoreInjections.singletons.matchTrackEventService.HandleDamageToUnit(attackingUnit.owner, targetUnit, attackDamage);
		}
	}
}
