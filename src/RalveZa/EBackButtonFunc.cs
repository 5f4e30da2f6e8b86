/*
 * Actions a back button can trigger, with None for no action.
 */
namespace RalveZa
{
public enum EBackButtonFunc
{
		CodeHQ,
		Back,
		HQ,
		TogglePauseMenu,
		Quit,
		None,
		Settings,
		Surrender,
}
}
