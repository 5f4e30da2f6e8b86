/*
 * Declares a StrangeIoC signal that passes an ItemVO list together with a bool to its listeners.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace RalveZa {


	public class PurchaseCompleteSignal : Signal<List<ItemVO>, bool> {
		public PurchaseCompleteSignal() {

		}
	}
}
