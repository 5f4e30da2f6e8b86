/*
 * Declares two StrangeIoC signals, each of which passes a LoginResponseVO to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
	// Responses
	public class GDPRConfirmedSignal : Signal<LoginResponseVO> { }

	public class GDPRDeclinedSignal : Signal<LoginResponseVO> { }
}
