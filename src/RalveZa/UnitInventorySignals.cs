/*
 * Declares two StrangeIoC signals: one passes a string, and the other carries no payload.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
	public class UnitInventoryUnitClickedSignal : Signal<string> {
	}

	public class UnitMoreInfoWindowDismissedSignal : Signal {

	}

}
