/*
 * Runs one player command and the sub-commands its results spawn, collecting each command with its
 * result into a queue that callers enumerate. Run registers this execution in the shared list of
 * executing commands, and Complete removes it and fires the callback. The service counts the
 * command as running until Complete is called.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class CommandExecution : IEnumerable<CommandTuple>
	{
		private Queue<CommandTuple> subCommands;
		private PlayerCommandServiceCallback callback;
		private ModelCommandCompleteSignal modelCommandCompleteSignal;
		private IMatchTrackEventService matchTrackEventService;
		public IPlayerCommand parentCommand { get; private set; }
		public bool isUndo { get; private set; }
		public List<CommandExecution> currentlyExecutingCommands { get; private set; }

		/// <summary>
		/// Ordinal given by the service; undo runs always receive -1.
		/// </summary>
		public int commandNr { get; private set; }
		
		public CommandExecution(IPlayerCommand cmd, PlayerCommandServiceCallback clbk, bool isUndo, ModelCommandCompleteSignal modelCommandCompleteSignal, List<CommandExecution> currentlyExecutingCommands, int commandNr, IMatchTrackEventService matchTrackEventService)
		{
			parentCommand = cmd;
			callback = clbk;
			subCommands = new Queue<CommandTuple>();
			this.isUndo = isUndo;
			this.commandNr = commandNr;
			this.modelCommandCompleteSignal = modelCommandCompleteSignal;
			this.currentlyExecutingCommands = currentlyExecutingCommands;
			this.matchTrackEventService = matchTrackEventService;
		}

		public void Run(MatchModel match)
		{
			currentlyExecutingCommands.Add(this);

			if (isUndo == false)
			{
				BattleCoreLogger.Log("Executing command '" + parentCommand.GetType().Name + "'", BattleCoreLoggerType.PlayerCommand);
				RecursivelyExecute(parentCommand, subCommands, match);
			}
			else
			{
				BattleCoreLogger.Log("Undoing command '" + parentCommand.GetType().Name + "'", BattleCoreLoggerType.PlayerCommand);
				RecursivelyUndo(parentCommand, subCommands, match);
			}
		}

		private void RecursivelyExecute(IPlayerCommand command, Queue<CommandTuple> resultQueue, MatchModel match)
		{
			// Tracking brackets the Execute call, and the command's flags are copied onto the
			// result before completion-signal listeners see it.
			matchTrackEventService.StartHandleExecuteCommand();
			IPlayerCommandResult result = command.Execute(match);
			result.commandExecuterFlags = command.commandExecuterFlags;
			modelCommandCompleteSignal.Dispatch(command, result);

			CommandTuple commandTuple = new CommandTuple(command, result);
			matchTrackEventService.FinishHandleExecutedCommand(commandTuple);

			resultQueue.Enqueue(commandTuple);

			// Sub-commands run depth-first right after their parent is queued: if A spawns B and
			// C, and B spawns D, the queue order is A, B, D, C.
			if (result.subCommands != null)
			{
				foreach (IPlayerCommand subCommand in result.subCommands)
				{
					RecursivelyExecute(subCommand, resultQueue, match);
				}
			}
		}

		public void Undo(MatchModel match)
		{
		}

		private void RecursivelyUndo(IPlayerCommand command, Queue<CommandTuple> resultQueue, MatchModel match)
		{
			// A null undo result, which BasePlayerCommand.Undo returns, puts nothing in the queue
			// for that command and visits no sub-commands.
			IPlayerCommandResult result = command.Undo(match);

			if (result != null)
			{
				resultQueue.Enqueue(new CommandTuple(command, result));

				if (result.subCommands != null)
				{
					foreach (IPlayerCommand subCommand in result.subCommands)
					{
						RecursivelyUndo(subCommand, resultQueue, match);
					}
				}
			}
		}

		public void Complete()
		{
			currentlyExecutingCommands.Remove(this);

			if (callback != null)
				callback(parentCommand);
		}

		public IEnumerator<CommandTuple> GetEnumerator()
		{
			return subCommands.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
