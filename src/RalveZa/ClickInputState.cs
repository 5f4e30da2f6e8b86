/*
 * Names the click message OnClick and routes direct input handling to the component's OnClick.
 */
using UnityEngine;

namespace RalveZa
{
public class ClickInputState : AbstractInputState
{
	protected override string FunctionName ()
	{
		return "OnClick";
	}

	protected override void OnInput(InputDetectable input)
	{
		input.OnClick();
	}
}
}
