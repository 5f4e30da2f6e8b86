using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace RalveZa
{
	/// <summary>
	/// Receives the EasyTouch gestures that the input service forwards to it once registered
	/// (IInputService.RegisterForGestures): the input states dispatch each gesture here, with this
	/// component as the sender.
	/// </summary>
	public class GestureDetectable : View
	{
		public readonly Signal<GestureDetectable, Gesture> gestureDragStartedSignal = new Signal<GestureDetectable, Gesture>();
		public readonly Signal<GestureDetectable, Gesture> gestureDragSignal = new Signal<GestureDetectable, Gesture>();
		public readonly Signal<GestureDetectable, Gesture> gestureDragEndedSignal = new Signal<GestureDetectable, Gesture>();
		public readonly Signal<GestureDetectable, Gesture> gesturePinchInSignal = new Signal<GestureDetectable, Gesture>();
		public readonly Signal<GestureDetectable, Gesture> gesturePinchOutSignal = new Signal<GestureDetectable, Gesture>();
		public readonly Signal<GestureDetectable, Gesture> gesturePinchEndSignal = new Signal<GestureDetectable, Gesture>();
		public readonly Signal<GestureDetectable, Gesture> gestureSwipeStartedSignal = new Signal<GestureDetectable, Gesture>();
		public readonly Signal<GestureDetectable, Gesture> gestureSwipeSignal = new Signal<GestureDetectable, Gesture>();
		public readonly Signal<GestureDetectable, Gesture> gestureSwipeEndedSignal = new Signal<GestureDetectable, Gesture>();
	}
}
