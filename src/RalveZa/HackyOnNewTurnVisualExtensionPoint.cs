using strange.extensions.signal.impl;

namespace RalveZa
{
	/// <summary>
	/// Hears a new turn's extension data before its visual steps play
	/// (StartNewTurnVisualPlayerCommand).
	/// </summary>
	public class HackyOnNewTurnVisualExtensionPoint : Signal<PlayerCommandResultExtensionData>
	{
	}
}
