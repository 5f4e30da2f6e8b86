/*
 * Drag-out state named OnDragOut; InputHasSignal is overridden to return false.
 */
using UnityEngine;

namespace RalveZa
{
	public class DragOutInputState : AbstractInputState
	{
		protected override string FunctionName ()
		{
			return "OnDragOut";
		}

		protected override bool InputHasSignal() {
			return false;
		}
	}
}
