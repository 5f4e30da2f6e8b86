/*
 * Post-attack hooks for each target, flagged for counter-attack and preview, returning
 * ComponentResult.
 */
namespace RalveZa
{
	public interface IPerAttackComponentModel
	{
		ComponentResult OnPostAttackPerTarget(UnitModel attackingUnit, UnitModel targetUnit, bool isCounterAttack, bool isPreview);
		ComponentResult OnPostAttackOnTarget(UnitModel attackingUnit, UnitModel targetUnit, bool isCounterAttack, bool isPreview);
	}
}
