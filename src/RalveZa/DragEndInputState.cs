/*
 * Inputs are always broadcast as OnDragEnd messages, while gestures with a detector dispatch its
 * drag-ended signal.
 */
using UnityEngine;

namespace RalveZa
{
public class DragEndInputState : AbstractInputState
{
	protected override string FunctionName ()
	{
		return "OnDragEnd";
	}

	protected override bool InputHasSignal()
	{
		return false;
	}

	protected override void OnGesture(GestureDetectable gesture)
	{
		gesture.gestureDragEndedSignal.Dispatch(gesture, data.gesture);
	}
}
}
