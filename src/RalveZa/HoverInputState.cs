/*
 * Hover state named OnHover; InputHasSignal is overridden to return false.
 */
namespace RalveZa
{
	public class HoverInputState : AbstractInputState
	{
		protected override string FunctionName ()
		{
			return "OnHover";
		}

		protected override bool InputHasSignal() {
			return false;
		}
	}
}
