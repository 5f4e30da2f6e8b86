/*
 * Computes attack outcomes between units by running each unit's combat components over a damage
 * result. The main entry points call PushLocalState on the units involved before calculating and
 * PopLocalState after, in the same order. Per-hit damage starts from the attacker's base attack.
 * The attacker's components adjust it first, then the target's defensive components, and finally
 * it is scaled by the target's defense factor unless the attack is armor piercing. The kill-shot,
 * counter-attack and best-attack checks are built on top of these calculations.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	/// <summary>
	/// Utility class for calculating attacks and whether they will kill etc.
	/// </summary>
	/// <seealso cref="RalveZa.ICombatCalculations" />
	public class CombatCalculations : ICombatCalculations
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CombatCalculations"/> class.
		/// </summary>
		public CombatCalculations()
		{
		}
		
		public TotalAttackDamageResult CalculateAttackResult (UnitModel attackerUnit, UnitModel targetUnit, AttackComponentModel attackComponent, bool isCounterAttack)
		{
			// Each push here is matched by a pop after the component has computed the damage; the
			// two calls must stay paired.
			attackerUnit.PushLocalState ();
			targetUnit.PushLocalState ();

			TotalAttackDamageResult result = attackComponent.CalculateAttackDamage(attackerUnit, targetUnit, attackComponent, isCounterAttack, this);
			
			attackerUnit.PopLocalState ();
			targetUnit.PopLocalState ();

			return result;
		}

		public AttackDamageResult CalculateAttackResult(int damage, UnitModel targetUnit, bool isRealAttack)
		{
			// Only a preview is bracketed by push and pop; when isRealAttack is true, the defence
			// components run directly on the live target unit.
			if (!isRealAttack)
			{
				targetUnit.PushLocalState();
			}

			AttackDamageResult perAttackdamageResult = new AttackDamageResult(damage, AttackResultType.Hit);

			foreach (ICombatComponentModel ccm in targetUnit.GetCombatComponents())
			{
				// There is no attacker or attack component for a raw damage value, so null is
				// passed for both, and isCounterAttack is always false.
				ccm.CalculateDefenceResultOnPerAttack(perAttackdamageResult, null, targetUnit, null, false, this);
			}

			if (!isRealAttack)
			{
				targetUnit.PopLocalState();
			}

			return perAttackdamageResult;
		}


		public AttackDamageResult CalculatePerAttackResult (UnitModel attackerUnit, UnitModel targetUnit, AttackComponentModel attackComponent, bool isCounterAttack)
		{
			if (attackComponent == null)
			{
				BattleCoreLogger.Error ("Could not find attack component from unit: " + attackerUnit);
				return new AttackDamageResult (0, AttackResultType.Unknown);
			}

			// Offensive components run before defensive ones, so each defence sees the damage
			// already modified by the attacker.
			AttackDamageResult perAttackdamageResult = new AttackDamageResult (attackerUnit.baseAttack, AttackResultType.Hit);

			foreach (ICombatComponentModel ccm in attackerUnit.GetCombatComponents ())
			{
				ccm.CalculatePerAttackDamage (perAttackdamageResult, attackerUnit, targetUnit, attackComponent, isCounterAttack, this);
			}

			foreach (ICombatComponentModel ccm in targetUnit.GetCombatComponents ())
			{
				ccm.CalculateDefenceResultOnPerAttack (perAttackdamageResult, attackerUnit, targetUnit, attackComponent, isCounterAttack, this);
			}

			if (!attackComponent.isArmorPiercing)
			{
				// For example, 10 damage against a defenseCombatFactor of 0.8 leaves calcDamage at
				// 8, which finalDamage then truncates.
				perAttackdamageResult.calcDamage *= targetUnit.defenseCombatFactor;
			}

			return perAttackdamageResult;
		}

		public bool IsKillShot (UnitModel attackerUnit, UnitModel targetUnit, AttackComponentModel acm, int damage = -1)
		{
			attackerUnit.PushLocalState ();
			targetUnit.PushLocalState ();

			AttackDamageResult afterAttackResult = CalculatePerAttackResult (attackerUnit, targetUnit, acm, false);
			// The default of -1 means use the computed damage; any other value, including 0,
			// replaces it. The per-hit result is still calculated either way.
			int calculatedDamage = damage == -1 ? afterAttackResult.finalDamage : damage; 

			attackerUnit.PopLocalState ();
			targetUnit.PopLocalState ();

			// A hit that exactly equals the remaining hp also counts as a kill.
			return targetUnit.hp <= calculatedDamage;
		}

		public bool CanTargetCounter(UnitModel attackingUnit, UnitModel targetUnit, AttackComponentModel acm, TileModel attackerFinalPosition = null)
		{
			bool overridePosition = attackerFinalPosition != null;
			// The distance check uses the attacker's final tile when one is given, and its current
			// tile otherwise.
			TileModel pos = attackerFinalPosition ?? attackingUnit.currentTile;

			// Every condition must hold for a counter. The kill-shot test runs only when a final
			// position is supplied, so a predicted kill rules out the counter only in that case.
			return targetUnit.isAlive && targetUnit.attackComponent != null && targetUnit.attackComponent.counterAttackMultiplier > 0 && targetUnit.attackComponent.IsTileInAttackDistance (targetUnit.currentTile, pos) && targetUnit.canAttack () && !acm.IsAoeAttack () && attackingUnit.unitClass != "SENSO_MAGICIAN" && (!overridePosition || !IsKillShot (attackingUnit, targetUnit, acm));
		}

		public AttackComponentModel GetBestAttack(UnitModel attackingUnit, UnitModel targetUnit, bool allowAoe)
		{
			// Because bestDamage starts at 0, only positive damage can replace the choice, and
			// ties keep the earlier attack. A zero-damage attack that still produced hit results
			// is kept only as a fallback. The method returns null when no attack qualifies.
			int bestDamage = 0;
			AttackComponentModel retVal = null;

			List<AttackComponentModel> acmList = attackingUnit.GetAttackComponents();
			foreach (var acm in acmList)
			{
				if (acm.IsAoeAttack() && !allowAoe)
					continue;

				TotalAttackDamageResult afterAttackResult = CalculateAttackResult(attackingUnit, targetUnit, acm, false);
				int dam = afterAttackResult.totalDamage;

				if (dam > bestDamage)
				{
					retVal = acm;
					bestDamage = dam;
				}
				else if (dam == 0 && retVal == null && afterAttackResult.attackResult.Count > 0)
				{
					retVal = acm;
				}
			}

			return retVal;
		}
	}
}
