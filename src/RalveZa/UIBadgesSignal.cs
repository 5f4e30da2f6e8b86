/*
 * Declares a StrangeIoC signal that passes a string and an int to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
    public class UIBadgesSignal : Signal<string, int> {
        public UIBadgesSignal() {

        }
    }
}
