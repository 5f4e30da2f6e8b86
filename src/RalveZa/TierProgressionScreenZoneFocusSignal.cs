/*
 * Declares a StrangeIoC signal that passes one int to its listeners on each dispatch.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
	public class TierProgressionScreenZoneFocusSignal : Signal<int> {
	}
}
