/*
 * Defines trait lookups for a unit alone, or for an attacker against a target, including attack
 * trait stats.
 */
namespace RalveZa
{
	public interface IUnitTraitService
	{
        UnitTraitInfo[] GetUnitTraits(UnitModel unit);
        UnitTraitInfo[] GetTraitsForAttack(UnitModel attacker, UnitModel target);
        AttackTraitStats GetAttackTraitStats(UnitModel attacker, UnitModel target);
	}
}
