/*
 * Swipe state named OnSwipe. It reports no input signal, and for a gesture target it dispatches
 * the swipe signal with the gesture.
 */
namespace RalveZa
{
	public class SwipeInputState : AbstractInputState
	{
		protected override string FunctionName() {
			return "OnSwipe";
		}

		protected override bool InputHasSignal() {
			return false;
		}

		protected override void OnGesture (GestureDetectable gesture)
		{
			gesture.gestureSwipeSignal.Dispatch( gesture, data.gesture );
		}
	}
}
