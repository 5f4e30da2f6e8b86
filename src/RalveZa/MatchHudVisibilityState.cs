/*
 * Holds one on/off flag per match HUD element.
 */
namespace RalveZa
{
	public class MatchHudVisibilityState
	{
		public bool scoreBoard;
		public bool infoPanel;
		public bool actionPanel;
		public bool brick;
		public bool chargeMeter;
		public bool playerControls;
	}
}
