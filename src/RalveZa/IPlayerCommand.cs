/*
 * Player action with Execute and Undo against a match, plus executer flags.
 */
namespace RalveZa
{
	public interface IPlayerCommand
	{
		long commandExecuterFlags { get; set; }
		IPlayerCommandResult Execute(MatchModel match);
        IPlayerCommandResult Undo(MatchModel match);
	}
}
