/*
 * Move-or-act result that also names the player whose funds were affected.
 */
namespace RalveZa
{
	public class FundsGeneratorCommandResult : MoveOrActCommandResult
	{
		public PlayerStateModel affectedPlayer;
	}
}
