/*
 * Drag-over state named OnDragOver; InputHasSignal is overridden to return false.
 */
using UnityEngine;

namespace RalveZa
{
	public class DragOverInputState : AbstractInputState
	{
		protected override string FunctionName ()
		{
			return "OnDragOver";
		}

		protected override bool InputHasSignal() {
			return false;
		}
	}
}
