/*
 * Enumerates the three attack effect kinds: projectile, continuous and melee.
 */
namespace RalveZa.AttackEffects
{
    public enum AttackEffectType
    {
        Projectile,
        Continuous,
        Melee
    }
}
