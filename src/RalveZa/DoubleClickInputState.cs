/*
 * Names the double-click message OnDoubleClick and routes direct input handling to the component's
 * OnDoubleClick.
 */
using UnityEngine;

namespace RalveZa
{
public class DoubleClickInputState : AbstractInputState
{
	protected override string FunctionName ()
	{
		return "OnDoubleClick";
	}

	protected override void OnInput(InputDetectable input)
	{
		input.OnDoubleClick();
	}
}
}
