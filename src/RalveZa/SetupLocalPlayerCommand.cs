/*
 * Sets up the local player in the match roster from the match type carried by the new-turn
 * parameters.
 */
namespace RalveZa
{
    public class SetupLocalPlayerCommand : strange.extensions.command.impl.Command
    {
        [Inject] public IMatchPlayers matchPlayers { get; set; }
        [Inject] public StartNewTurnSignalParams paramStartTurn { get; set; }

        public SetupLocalPlayerCommand()
        {
        }

        public override void Execute()
        {
            matchPlayers.SetupLocalPlayer(paramStartTurn.match.type);
        }
    }
}
