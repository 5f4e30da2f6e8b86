/*
 * Effect component that reports an integer damage modifier.
 */
namespace RalveZa
{
	public interface IDamageModifierEffect : IEffectComponentModel
	{
		int GetDamageModifier();
	}
}
