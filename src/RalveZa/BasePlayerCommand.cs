/*
 * Abstract command root: subclasses must implement Execute, while Undo by default logs a warning
 * and returns null.
 */
namespace RalveZa
{
	public abstract class BasePlayerCommand : IPlayerCommand
	{
		public abstract IPlayerCommandResult Execute(MatchModel match);

		public long commandExecuterFlags { get; set; }

		public virtual IPlayerCommandResult Undo(MatchModel match)
		{
			BattleCoreLogger.Warn("Undo not supported for : " + this.ToString());

			return null;
		}
	}
}
