/*
 * Declares a StrangeIoC signal that passes one string to its listeners on each dispatch.
 */
using strange.extensions.signal.impl;

namespace RalveZa {

	public class LocalKeycardCreatedSignal : Signal<string> { }
}
