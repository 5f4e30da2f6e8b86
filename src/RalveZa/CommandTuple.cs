/*
 * Pairs an executed command with the result it produced, as queued by a command execution.
 */
namespace RalveZa
{
	public class CommandTuple
	{
		public IPlayerCommand command;
		public IPlayerCommandResult result;

		public CommandTuple(IPlayerCommand command, IPlayerCommandResult result)
		{
			this.command = command;
			this.result = result;
		}
	}
}
