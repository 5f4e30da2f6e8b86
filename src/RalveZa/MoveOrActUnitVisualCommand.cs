/*
 * Abstract base for visual commands such as attack and load.
 */
namespace RalveZa
{
	public abstract class MoveOrActUnitVisualCommand : VisualPlayerCommand
	{
		protected MoveOrActUnitVisualCommand()
		{
		}
	}
}
