/*
 * Laser outcome: the single target hit, the points spent, and the threshold used.
 */
namespace RalveZa
{
	public class SuperPowerHqLaserCommandResult : BaseSuperPowerCommandResult
	{
		public DamageAffectedTarget affectedTarget;
		public int pointsUsedForLaser;
		public LaserDamageThreshold laserDamageThreshold;
	}
}
