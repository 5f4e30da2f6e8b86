/*
 * Declares two StrangeIoC signals: one passes ConfirmDialogData to listeners, and the other
 * carries no payload.
 */
using strange.extensions.signal.impl;

namespace RalveZa {

	public class ShowConfirmDialogSignal : Signal<ConfirmDialogData> { }

	public class RefreshConfirmDialogSignal : Signal { }
}
