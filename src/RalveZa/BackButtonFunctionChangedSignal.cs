/*
 * Declares a StrangeIoC signal whose listeners receive one EBackButtonFunc value on each dispatch.
 */
using strange.extensions.signal.impl;

namespace RalveZa {

    public class BackButtonFunctionChangedSignal : Signal<EBackButtonFunc> {
		public BackButtonFunctionChangedSignal() {

		}
    }
}
