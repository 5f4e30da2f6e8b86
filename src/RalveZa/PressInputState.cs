/*
 * Press state named OnPress. It passes the pressed flag from the message data to the input
 * target's OnPress.
 */
namespace RalveZa
{
	public class PressInputState : AbstractInputState
	{
		protected override string FunctionName ()
		{
			return "OnPress";
		}

		protected override void OnInput (InputDetectable input)
		{
			input.OnPress ( data.state );
		}
	}
}
