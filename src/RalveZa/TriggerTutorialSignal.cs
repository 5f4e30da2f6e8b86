/*
 * Declares four StrangeIoC signals for tutorials. None of them carries a payload, so listeners
 * only learn that one fired.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
	public class TriggerTutorialSignal : Signal {

	}

	public class TriggerTutorialCEOGarageSignal : Signal { }

	public class TriggerTutorialUnitInventorySignal : Signal {

	}

	public class TutorialResetViewSignal : Signal {

	}
}
