/*
 * Scroll state named OnScroll; InputHasSignal is overridden to return false.
 */
namespace RalveZa
{
	public class ScrollInputState : AbstractInputState
	{
		protected override string FunctionName ()
		{
			return "OnScroll";
		}

		protected override bool InputHasSignal() {
			return false;
		}
	}
}
