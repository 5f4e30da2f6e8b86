/*
 * Swipe-start state whose function name is the string "OnDragStart". It reports no input signal
 * and dispatches the swipe-started signal with the gesture.
 */
namespace RalveZa
{
	public class SwipeStartInputState : AbstractInputState
	{
		protected override string FunctionName() {
			return "OnDragStart";
		}

		protected override bool InputHasSignal() {
			return false;
		}

		protected override void OnGesture(GestureDetectable gesture) {
			gesture.gestureSwipeStartedSignal.Dispatch( gesture, data.gesture );
		}
	}
}
