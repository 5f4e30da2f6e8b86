/*
 * Resolves the HQ laser super power, which deals one hit to the unit tied to the opponent's HQ.
 * ApplyCost picks a damage threshold from the player's objectivesBonusPoints, deducts its cost and
 * records that cost in the result. Execute uses the recorded cost to look up a threshold again and
 * passes its damage to ResolveAttackForTarget, which calls AttackUnit. CanExecute is a static
 * check that both HQs exist and that the player holds enough bonus points.
 */
using UnityEngine;

namespace RalveZa
{
	public class SuperPowerHqLaserPlayerCommand : BaseSuperPowerPlayerCommand<SuperPowerHqLaserCommandResult, SuperPowerLaserComponentModel>
	{
		[Inject]
		public IDestroyUnitHelperService destroyUnitHelperService { get; set; }
		[Inject]
		public ICombatCalculations combatCalculations { get; set; }

		protected override SuperPowerHqLaserCommandResult Execute(MatchModel match, SuperPowerHqLaserCommandResult result)
		{
			SuperPowerLaserComponentModel component = (SuperPowerLaserComponentModel)result.baseSuperPowerComponent;
			PlayerStateModel opponent = match.state.playerStates.GetOpponent(result.player);

			// The threshold is looked up by the points ApplyCost recorded, not by the points left
			// after the deduction.
			LaserDamageThreshold laserDamageThreshold = component.GetThresholdByObjectivePoints(result.pointsUsedForLaser);
			// Targets opponent.Hq.associatedUnitBuilding. CanExecute returns false when the
			// opponent has no building with id "hq".
			result.affectedTarget = ResolveAttackForTarget(match, result.player, opponent.Hq.associatedUnitBuilding, result, laserDamageThreshold.damage);

			result.laserDamageThreshold = laserDamageThreshold;

			BattleCoreInjections.singletons.matchTrackEventService.HandleSuperLaser(result.player, result.pointsUsedForLaser);

			return result;
		}

		protected override void ApplyCost(SuperPowerHqLaserCommandResult result)
		{
			SuperPowerLaserComponentModel component = (SuperPowerLaserComponentModel)result.baseSuperPowerComponent;

			PlayerStateModel player = result.player;
			// Example: if the threshold for the current bonus points costs 30, bonus points drop
			// by 30 and objectivePointsUsed rises by 30.
			LaserDamageThreshold laserDamageThreshold = component.GetThresholdByObjectivePoints(player.objectivesBonusPoints);

			// initialPoints and newPoints are read from funds, which this method does not change.
			// The deducted points come from objectivesBonusPoints.
			result.initialPoints = player.funds;
			result.pointsUsedForLaser = laserDamageThreshold.costPoints;
			player.objectivePointsUsed += laserDamageThreshold.costPoints;
			player.objectivesBonusPoints -= laserDamageThreshold.costPoints;
			result.newPoints = player.funds;
		}

		protected DamageAffectedTarget ResolveAttackForTarget(MatchModel match, PlayerStateModel owner, UnitModel targetUnit, SuperPowerHqLaserCommandResult result, int damage)
		{
			// An AffectedTarget is stored in a DamageAffectedTarget variable. No attacker health
			// is recorded because no attacking unit takes part.
			DamageAffectedTarget affectedTarget = new AffectedTarget();
			affectedTarget.targetUnit = targetUnit;
			affectedTarget.targetBuilding = targetUnit.isBuilding ? targetUnit.currentTile.terrain as BuildingModel : null;
			affectedTarget.targetOwner = targetUnit.owner;

			affectedTarget.targetUnitInitialHealth = targetUnit.hp;
			affectedTarget.targetTile = targetUnit.currentTile;

			// targetDestroyed stays null while the unit survives.
			affectedTarget.targetDestroyed = AttackUnit(match, owner, targetUnit, result, damage, affectedTarget);

			affectedTarget.targetUnitFinalHealth = targetUnit.hp;

			return affectedTarget;
		}

		private DestroyUnitPlayerHelperCommandResult AttackUnit(MatchModel match, PlayerStateModel owner, UnitModel targetUnit, SuperPowerHqLaserCommandResult result, int damage, DamageAffectedTarget affectedTarget)
		{
			// The injected combatCalculations must be a CombatCalculations instance. Any other
			// type makes the cast yield null, and the call then throws.
			AttackDamageResult damageResult = (combatCalculations as CombatCalculations).CalculateAttackResult(damage, targetUnit, true);
			targetUnit.ApplyDamage(damageResult.finalDamage);
			affectedTarget.attackDamageResult = damageResult;

			// The tracking event receives the threshold damage from before the calculation.
			BattleCoreInjections.singletons.matchTrackEventService.HandleDamageToUnit(owner, targetUnit, damage);

			// Destruction runs right after the single hit, with owner passed as the acting player.
			return targetUnit.isAlive ? null : destroyUnitHelperService.Execute(owner, targetUnit, result, false);
		}

		public static bool CanExecute(MatchModel match)
		{
			// The check runs for the current player, and HQs are found by the building id "hq".
			PlayerStateModel player = match.state.currentPlayerState;
			BuildingModel playerHq = player.buildings.Find(b => b.id == "hq");

			if (playerHq == null)
			{
				return false;
			}

			PlayerStateModel opponent = match.state.playerStates.GetOpponent(player);
			BuildingModel opponentHq = opponent.buildings.Find(b => b.id == "hq");

			if (opponentHq == null)
			{
				return false;
			}

			UnitModel unit = playerHq.associatedUnitBuilding;
			SuperPowerLaserComponentModel laserComponentModel = unit.GetComponent<SuperPowerLaserComponentModel>();

			// This fallback cost is used only when the HQ unit lacks the laser component, a case
			// that is also logged as an error.
			int costPointsNeeded = 50;

			if (laserComponentModel == null)
			{
				BattleCoreLogger.Error("Missing SuperPowerLaserComponentModel!!!");
			}
			else
			{
				costPointsNeeded = laserComponentModel.costPoints;
			}

			// Equal points are enough: with a cost of 50, 50 bonus points pass and 49 fail.
			if (costPointsNeeded > player.objectivesBonusPoints)
			{
				return false;
			}

			return true;
		}
	}
}
