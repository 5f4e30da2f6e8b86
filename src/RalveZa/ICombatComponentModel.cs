/*
 * Combat component hook that applies to some unit types and adjusts an AttackDamageResult per
 * attack, once for damage and once for defence, given the CombatCalculations in use.
 */
namespace RalveZa
{
	public interface ICombatComponentModel
	{
		bool AffectsUnitOfType(string unitType);
		void CalculatePerAttackDamage(AttackDamageResult attackResult, UnitModel attacker, UnitModel defender, AttackComponentModel attackComponent, bool isCounterAttack, CombatCalculations combatCalculations);
		void CalculateDefenceResultOnPerAttack(AttackDamageResult attackResult, UnitModel attacker, UnitModel defender, AttackComponentModel attackComponent, bool isCounterAttack, CombatCalculations combatCalculations);
	}
}
