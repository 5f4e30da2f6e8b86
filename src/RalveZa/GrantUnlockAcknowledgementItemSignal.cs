/*
 * Parameterless strange signal; Dispatch() calls its listeners with no arguments.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
   	public class GrantUnlockAcknowledgementItemSignal : Signal 
	{
		
	}
}
