/*
 * Ends the match by filling a game-over command with the winner's player id and a reason, both
 * read from trigger parameters when Init runs.
 */
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "ExecuteGameOverPlayerCommand", "Game over", "Match", "Ends the game in game over.", "    End the match in game over with winner ({0}) for reason ({1})." ) ]
	public class ExecuteGameOverPlayerCommandTriggerAction : ExecutePlayerCommandTriggerAction<GameOverPlayerCommand>
	{
		public ExecuteGameOverPlayerCommandTriggerAction() :
			base() { }
		
		[ TriggerParam ( 0, "Winner" ) ] private PlayerStateModel winner { get { return GetParamValue <PlayerStateModel> ( 0 ); } }
		
		[ TriggerParam ( 1, "Reason" ) ] private GameOverReason reason { get { return GetParamValue <GameOverReason> ( 1 ); } }

		protected override bool Init ( GameOverPlayerCommand playerCommand )
		{
			// Only the winner's id is passed, not the player state model itself.
			playerCommand.Init(winner.id, reason);
			return true;
		}


	}
}
