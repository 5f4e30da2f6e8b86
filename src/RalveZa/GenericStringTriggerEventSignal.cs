/*
 * Strange IoC signal that dispatches one string to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class GenericStringTriggerEventSignal : Signal<string>
	{
	}
}
