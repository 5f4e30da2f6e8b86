/*
 * Shared data handed to unit states: a game piece's model, view and mediator.
 */
namespace RalveZa
{
	public class UnitStateBlackboard
	{
		public UnitStateBlackboard()
		{
		}

	    public GamePieceModel model { get; set; }

	    public GamePieceView view { get; set; }

	    public GamePieceMediator mediator { get; set; }
	}
}
