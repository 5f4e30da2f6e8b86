/*
 * Declares StrangeIoC signals for the garage scene: a bool visibility toggle, a UnitModel load,
 * and three signals that each pass a Gesture.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
	public class GarageToggleSceneVisibilitySignal : Signal<bool> {

	}

	public class GarageLoadSensoSignal : Signal<UnitModel> {
	}

	public class GarageSceneOnDragStartSignal : Signal<Gesture> {
	}

	public class GarageSceneOnDragSignal : Signal<Gesture> {
	}

	public class GarageSceneOnDragEndedSignal : Signal<Gesture> {
	}

}
