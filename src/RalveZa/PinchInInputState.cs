/*
 * Pinch-in state named OnPinchIn. It reports no input signal, and for a gesture target it
 * dispatches the pinch-in signal with the gesture.
 */
namespace RalveZa
{
	public class PinchInInputState : AbstractInputState
	{
		protected override string FunctionName() {
			return "OnPinchIn";
		}

		protected override bool InputHasSignal() {
			return false;
		}

		protected override void OnGesture(GestureDetectable gesture) {
			gesture.gesturePinchInSignal.Dispatch( gesture, data.gesture );
		}
	}
}
