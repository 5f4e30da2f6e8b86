/*
 * Declares a StrangeIoC signal and its payload. The payload bundles a callback with ticket details
 * and an optional title that defaults to null.
 */
using System;
using strange.extensions.signal.impl;

namespace RalveZa {

	public class CSSignal : Signal<CSSignalParams> { }

	public class CSSignalParams {
		public Action onSCSend;
		public string ticketTitle;
		public string ticketDetails;

		public CSSignalParams(Action onScSend, string ticketDetails, string ticketTitle = null) {
			this.onSCSend = onScSend;
			this.ticketTitle = ticketTitle;
			this.ticketDetails = ticketDetails;
		}

	}
}
