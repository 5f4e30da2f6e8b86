/*
 * Declares four StrangeIoC signals for scene changes, none of which carries a payload.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
	public class GoToUISceneSignal : Signal {

	}

	public class GoToFTUESignal : Signal {

	}

	public class GoBackSignal : Signal {

	}

	public class ReloadInitialScreenSignal : Signal {

	}
}
