/*
 * Handles drag start: an input target's OnDragStart is called, and a gesture target's drag-started
 * signal is dispatched with the gesture.
 */
namespace RalveZa
{
	public class DragStartInputState : AbstractInputState
	{
		protected override string FunctionName ()
		{
			return "OnDragStart";
		}

		protected override void OnInput (InputDetectable input)
		{
			input.OnDragStart();
		}

		protected override void OnGesture (GestureDetectable gesture)
		{
			gesture.gestureDragStartedSignal.Dispatch( gesture, data.gesture );
		}
	}
}
