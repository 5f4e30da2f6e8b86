/*
 * Strange IoC signal that dispatches one GenericEnumForTriggerEventEnum value to listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class GenericEnumTriggerEventSignal : Signal<GenericEnumForTriggerEventEnum>
	{
	}
}
