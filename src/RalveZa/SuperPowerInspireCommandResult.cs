
/*
 * Inspire outcome: the inspired unit and its hp before and after.
 */
namespace RalveZa {
	public class SuperPowerInspireCommandResult : BaseSuperPowerCommandResult 
	{
		public UnitModel inspiredUnit;
		public int initialUnitHp;
		public int finalUnitHp;
	}
}
