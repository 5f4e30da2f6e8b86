/*
 * Declares StrangeIoC signals for UI triggers: an overlay-dismissed signal with no payload, and
 * two signals that each pass a string.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
    public class UIOverlayDismissedSignal : Signal {
        public UIOverlayDismissedSignal() {

        }
    }

    public class UITriggerSignal : Signal<string> {
        public UITriggerSignal() {

        }
    }

	public class UITriggerPressedSignal : Signal<string> {
		public UITriggerPressedSignal() {

		}
	}
}
