/*
 * Pinch-end state named OnPinchEnd. It reports no input signal, and for a gesture target it
 * dispatches the pinch-end signal with the gesture.
 */
namespace RalveZa
{
	public class PinchEndInputState : AbstractInputState
	{
		protected override string FunctionName() {
			return "OnPinchEnd";
		}

		protected override bool InputHasSignal() {
			return false;
		}

		protected override void OnGesture(GestureDetectable gesture) {
			gesture.gesturePinchEndSignal.Dispatch( gesture, data.gesture );
		}
	}
}
