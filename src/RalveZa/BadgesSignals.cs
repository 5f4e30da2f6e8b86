/*
 * Declares two StrangeIoC signals: one with no payload, and one that passes a single bool to its
 * listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
    public class RefreshBadgesSignal : Signal {
		public RefreshBadgesSignal() {
		}
    }

    public class SuspendBadgesSignal :Signal<bool> {
        public SuspendBadgesSignal () {}
    }
}
