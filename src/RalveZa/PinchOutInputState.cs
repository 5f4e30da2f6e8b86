/*
 * Pinch-out state named OnPinchOut. It reports no input signal, and for a gesture target it
 * dispatches the pinch-out signal with the gesture.
 */
namespace RalveZa
{
	public class PinchOutInputState : AbstractInputState
	{
		protected override string FunctionName() {
			return "OnPinchOut";
		}

		protected override bool InputHasSignal() {
			return false;
		}

		protected override void OnGesture(GestureDetectable gesture) {
			gesture.gesturePinchOutSignal.Dispatch( gesture, data.gesture );
		}
	}
}
