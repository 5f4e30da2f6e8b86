/*
 * Select state named OnSelect. It passes the selected flag from the message data to the input
 * target's OnSelect.
 */
namespace RalveZa
{
	public class SelectInputState : AbstractInputState
	{
		protected override string FunctionName ()
		{
			return "OnSelect";
		}

		protected override void OnInput (InputDetectable input)
		{
			input.OnSelect( data.state );						
		}
	}
}
