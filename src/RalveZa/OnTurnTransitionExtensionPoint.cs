using strange.extensions.signal.impl;

namespace RalveZa
{
	/// <summary>
	/// Lets listeners fill in the rewards the turn transition shows (TransitionToNewTurnCommand).
	/// </summary>
	public class OnTurnTransitionExtensionPoint : Signal<TempTurnTransitionExtensionData>
	{
	}
}
