/*
 * Declares a StrangeIoC signal that passes one bool to its listeners on each dispatch.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
	public class ToggleHomeTappiVisibilitySignal : Signal<bool> {

	}
}
