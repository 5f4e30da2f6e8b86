using strange.extensions.signal.impl;

namespace RalveZa {
    /**
     * This signal is used by most views to activate the back button of the header.
     **/
	public class ViewBackButtonActivationSignal : Signal {

	}
}
