/*
 * Modes for the HUD funds display and for the HUD scoring display.
 */
namespace RalveZa
{
public enum HudFundsMode
{
		Standard,
		Tutorial,
		Disabled,
}

public enum HudScoringMode
{
		None,
		Tutorial,
		HostileTakeover,
}
}
