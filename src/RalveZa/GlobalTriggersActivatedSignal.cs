/*
 * Signal with no payload, dispatched by LoadUISceneCommand once the global trigger group is
 * activated.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class GlobalTriggersActivatedSignal : Signal
	{
		public GlobalTriggersActivatedSignal()
		{
		}
	}
}
