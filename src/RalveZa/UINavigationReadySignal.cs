using strange.extensions.signal.impl;

namespace RalveZa {
   public class UINavigationReadySignal : Signal { }

	/// <summary>
	/// Dispatched with three ordered arguments: operation, view and a bool.
	/// </summary>
	public class UINavigationSignal : Signal<UINavigationOperationType, ViewId, bool> {
		
	}

	public class UINavigationInfoSignal : Signal<UINavigationInfo> { }

	/// <summary>
	/// State changed signal.
	/// Params
	/// State - The new state
	/// BasePresentableView - Presentable that transition for state (own it if State = Idle, previous one owned it if State = Showing/Hiding)
	/// </summary>
	public class UINavigationPresentableStateChangeSignal : Signal<PresentState, BasePresentableView> { }

	/// <summary>
	/// Uses the same argument shape as the presentable state signal.
	/// </summary>
	public class UINavigationTransitionStateChangeSignal : Signal<PresentState, BasePresentableView> { }

	public class UINavigationViewPushedSignal : Signal<string> { }
}
