/*
 * Declares a StrangeIoC signal that passes a list of ItemVO objects to its listeners.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace RalveZa {

	public class InventoryUpdatedSignal : Signal<List<ItemVO>> {
		public InventoryUpdatedSignal () {
		}
	}
}
