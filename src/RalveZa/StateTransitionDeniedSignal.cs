using strange.extensions.signal.impl;

namespace RalveZa
{
	/// <summary>
	/// Dispatched by a state machine when the requested state does not accept the current one.
	/// </summary>
	public class StateTransitionDeniedSignal : Signal<StateTransitionData>
	{
	}
}
