/*
 * Swipe-end state named OnSwipeEnd. It reports no input signal, and for a gesture target it
 * dispatches the swipe-ended signal with the gesture.
 */
namespace RalveZa
{
	public class SwipeEndInputState : AbstractInputState
	{
		protected override string FunctionName() {
			return "OnSwipeEnd";
		}

		protected override bool InputHasSignal() {
			return false;
		}

		protected override void OnGesture(GestureDetectable gesture) {
			gesture.gestureSwipeEndedSignal.Dispatch( gesture, data.gesture );
		}
	}
}
