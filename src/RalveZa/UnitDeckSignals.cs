/*
 * Declares StrangeIoC signals for the unit deck and collection. Three pass the clicked view object
 * itself, and one passes a string.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
	public class UnitDeckButtonSelectedSignal : Signal<UnitCollectionButtonSelectionView> {
	}

	public class UnitDeckButtonInfoSignal : Signal<UnitCollectionButtonSelectionView> {

	}
	public class UnitCollectionRoadmapViewClickedSignal : Signal<UnitCollectionRoadmapView> { }
	public class TierButtonClickedSignal : Signal<string> { }
}
