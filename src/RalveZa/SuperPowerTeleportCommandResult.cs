/*
 * Holds a teleport's move, the damage-modifier result when one applied, and loot collected at the
 * destination.
 */
namespace RalveZa
{
	public class SuperPowerTeleportCommandResult : BaseSuperPowerCommandResult
	{
		public DisplacementComponentResult displacementResult = new DisplacementComponentResult();
		public ComponentResultForUnit damageModifierHandlerResult;

		public LootComponentResult lootComponentResult;
	}
}
