/*
 * Prepares a match's turn-action history. A new match starts with an empty history; otherwise the
 * history is rebuilt from the serialized actions on the match record. In both cases command
 * execution is set to the default mode.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
	public class InitTurnActionsCommand : Command
	{
		[Inject] public IPlayerCommandDeserializer<string> commandDeserializer { get; set; }
		[Inject] public IPlayerCommandService playerCommandService { get; set; }

		[Inject] public MatchStateInitParams initParams { get; set; }
		
		public override void Execute ()
		{
			if (initParams.isNewMatch)
			{
				initParams.match.turnActions.Reset();
			}
			else
			{
				initParams.match.turnActions.Deserialize(commandDeserializer, initParams.match.vo.turn_actions);
			}

			playerCommandService.SetCommandExecutorMode(PlayerCommandExecutionMode.Default);
		}
	}
}
