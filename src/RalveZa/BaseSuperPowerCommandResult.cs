/*
 * Super power result recording player, building, component and the funds before and after paying.
 */
namespace RalveZa
{
	public class BaseSuperPowerCommandResult : BasePlayerCommandResult
	{
		public PlayerStateModel player;
		public BuildingModel building;
		public BaseSuperPowerComponentModel baseSuperPowerComponent;
		public int initialPoints;
		public int newPoints;
	}
}
