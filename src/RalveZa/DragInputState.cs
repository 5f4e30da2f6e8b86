/*
 * Handles drag events: an input target's OnDrag gets the drag delta, and a gesture target's drag
 * signal is dispatched with the gesture.
 */
using UnityEngine;

namespace RalveZa
{
	public class DragInputState : AbstractInputState
	{
		protected override string FunctionName ()
		{
			return "OnDrag";
		}

		protected override void OnInput (InputDetectable input)
		{
			input.OnDrag( data.delta2 );
		}

		protected override void OnGesture (GestureDetectable gesture)
		{
			gesture.gestureDragSignal.Dispatch( gesture, data.gesture );
		}
	}
}
