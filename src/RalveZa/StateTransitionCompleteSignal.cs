using strange.extensions.signal.impl;

namespace RalveZa
{
	/// <summary>
	/// Dispatched by a state machine once it has entered its new state.
	/// </summary>
	public class StateTransitionCompleteSignal : Signal<StateTransitionData>
	{
	}
}
