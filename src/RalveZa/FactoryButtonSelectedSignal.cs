/*
 * Declares a StrangeIoC signal that passes one UnitModel to its listeners on each dispatch.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
	public class FactoryButtonSelectedSignal: Signal<UnitModel> {

	}


}
