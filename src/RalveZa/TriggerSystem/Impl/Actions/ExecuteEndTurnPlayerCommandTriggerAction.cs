/*
 * Ends the current player's turn. Init refuses to set up the command when the last command in
 * history already has an end-turn command as its parent.
 */
using RalveZa.TriggerSystem.Bridge;
using System.Linq;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "ExecuteEndTurnPlayerCommand", "End turn", "Match", "Ends the turn of the current player.", "    End turn for current player" ) ]
	public class ExecuteEndTurnPlayerCommandTriggerAction : ExecutePlayerCommandTriggerAction <EndTurnPlayerCommand>
	{
		public ExecuteEndTurnPlayerCommandTriggerAction() :
			base() { }
		
		protected override bool Init ( EndTurnPlayerCommand playerCommand )
		{
			// The count check comes first because Last() throws on an empty history.
			if ( playerCommandService.commandHistory.Count > 0 && playerCommandService.commandHistory.Last ().parentCommand is EndTurnPlayerCommand )
			{
				return false;
			}
			return true;
		}


	}
}
