using strange.extensions.signal.impl;

namespace RalveZa
{
	/// <summary>
	/// Used to notify the player configuration system a match was updated.
	/// </summary>
	public class PvpPlayerConfigSignal : Signal<MatchVO> { }

}
