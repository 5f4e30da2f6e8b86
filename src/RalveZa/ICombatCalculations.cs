/*
 * Combat math for a match: total or per-component attack damage, picking the best attack,
 * kill-shot tests and whether the target can counter.
 */
namespace RalveZa
{
	public interface ICombatCalculations
	{
		TotalAttackDamageResult CalculateAttackResult(UnitModel attackerUnit, UnitModel targetUnit, AttackComponentModel attackComponentOverride, bool isCounterAttack);
		/// <summary>
		/// Overload that starts from a damage number instead of an attacking unit.
		/// </summary>
		AttackDamageResult CalculateAttackResult(int damage, UnitModel targetUnit, bool isRealAttack);
		AttackDamageResult CalculatePerAttackResult(UnitModel attackerUnit, UnitModel targetUnit, AttackComponentModel attackComponent, bool isCounterAttack);
		AttackComponentModel GetBestAttack(UnitModel attackerUnit, UnitModel targetUnit, bool allowIndirect);
		bool IsKillShot(UnitModel attackerUnit, UnitModel targetUnit, AttackComponentModel attackComponent, int damage = -1);
		bool CanTargetCounter(UnitModel attackerUnit, UnitModel targetUnit, AttackComponentModel attackComponent, TileModel attackerFinalPosition = null);
	}
}
