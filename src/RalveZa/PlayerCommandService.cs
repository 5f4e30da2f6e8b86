/*
 * Central entry point for running and undoing player commands. Execute optionally stores the
 * command and lets a pre-execution extension point rework the list. It then sends each entry
 * through ExecuteCommand, which numbers it, runs it at once as a CommandExecution against the
 * current match, records it in history and queues it with the executor. Callbacks waiting for
 * idleness fire only when CheckCallbacks runs with no executions left. Init must run first so
 * currentMatch and the extensions are set, and a stored Execute needs SetCommandContainer
 * beforehand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;
using strange.extensions.injector.api;

namespace RalveZa
{

	public class PlayerCommandService : IPlayerCommandService
	{
		[Inject(BattleCoreInjections.NamedInjections.InjectionBinder)]
		public ICrossContextInjectionBinder injectionBinder { get; set; }

		[Inject]
		public ModelCommandCompleteSignal modelCommandCompleteSignal { get; set; }

		[Inject]
		public OnPreCommandExecutionCustomExtensionPoint onPreCommandExecutionCustomExtensionPoint { get; set; }

		[Inject]
		public IPlayerCommandExtensionController extensionController { get; set; }

		[Inject]
		public IPlayerCommandExecutor commandExecutor { get; set; }

		[Inject]
		public IMatchTrackEventService matchTrackEventService { get; set; }

		/// <summary>
		/// Static handle set by Init and cleared by CleanUp.
		/// </summary>
		public static PlayerCommandService Instance = null;

		private IPlayerCommandContainer commandContainer;
		private List<CommandExecution> currentlyExecutingCommands;
		private Signal noCommandsExecutingSignal;
		/// <summary>
		/// Holds callbacks registered while the no-commands signal is dispatching; they are moved
		/// onto the signal afterwards instead of running in that same dispatch.
		/// </summary>
		private List<Action> noCommandsExecutingQueueSignal;
		private bool executingCallbacks;

		public MatchModel currentMatch { get; set; }
		public int commandCounter { get; set; }
		public List<CommandExecution> commandHistory { get; private set; }

		public PlayerCommandService()
		{
			commandHistory = new List<CommandExecution>();
			currentlyExecutingCommands = new List<CommandExecution>();
			noCommandsExecutingSignal = new Signal();
			noCommandsExecutingQueueSignal = new List<Action>();
		}

		public void CleanUp()
		{
			extensionController.CleanUp();
			commandCounter = 0;
			Instance = null;
		}

		public void Init(MatchModel match)
		{
			currentMatch = match;
			commandHistory.Clear();
			extensionController.Setup(match.settings.vo.extensions, match);
			Instance = this;
		}

		public void SetCommandContainer(IPlayerCommandContainer cmdContainer)
		{
			this.commandContainer = cmdContainer;
		}

		public void SetCommandExecutorMode(PlayerCommandExecutionMode executionMode)
		{
			commandExecutor.SetMode(executionMode);
		}

		public void Execute(IPlayerCommand command, PlayerCommandServiceCallback callback = null, bool store = true)
		{
			if (command == null)
			{
				BattleCoreLogger.Error("No command was given to execute!");

				if (callback != null)
					callback(null);

				return;
			}

			// Storing happens before extensions run, so only the original command goes into the
			// container.
			if (store)
				commandContainer.AddCommand(command);

			List<IPlayerCommand> commandList = new List<IPlayerCommand>();
			commandList.Add(command);
			// Listeners may change this list. The caller's callback goes only to entries equal to
			// the last one, so if that instance appears twice both occurrences get it, and an
			// emptied list means it is never invoked.
			onPreCommandExecutionCustomExtensionPoint.Dispatch(commandList);

			foreach (IPlayerCommand playerCommand in commandList)
			{
				PlayerCommandServiceCallback theCallback = null;
				if (playerCommand == commandList.Last())
					theCallback = callback;

				ExecuteCommand(playerCommand, theCallback, false);
			}
		}

		public void Undo(IPlayerCommand commandToUndo = null, PlayerCommandServiceCallback callback = null, bool remove = true)
		{
			// With no command given, the latest history entry is undone; remove also drops the
			// command from the container, and the undo run is itself recorded in history.
			IPlayerCommand command = FindCommandToUndo(commandToUndo);

			if (command != null)
			{
				if (remove)
					commandContainer.RemoveCommand(command);

				ExecuteCommand(command, callback, true);
			}
			else
			{
				if (callback != null)
					callback(null);
			}
		}

		private void ExecuteCommand(IPlayerCommand playerCommand, PlayerCommandServiceCallback callback, bool isUndo)
		{
			if (isUndo)
			{
				// Undo decrements the counter and numbers its execution -1. Turn-start commands
				// leave the counter alone and reuse its value: with the counter at 4, an attack
				// becomes 5 and a following StartNewTurn also gets 5.
				commandCounter--;
			}
			else if (!(playerCommand is StartNewTurnPlayerCommand))
			{
				commandCounter++;
			}

			CommandExecution commandExecution = new CommandExecution(playerCommand, callback, isUndo, modelCommandCompleteSignal, currentlyExecutingCommands, isUndo ? -1 : commandCounter, matchTrackEventService);
			commandExecution.Run(currentMatch);
			// Run finishes synchronously before the history push and executor queueing, so the
			// queued execution already holds all its results.
			commandHistory.Push(commandExecution);

			commandExecutor.QueueCommand(commandExecution);
		}

		private IPlayerCommand FindCommandToUndo(IPlayerCommand commandToUndo)
		{
			IPlayerCommand command = null;

			if (commandToUndo != null)
			{
				// Finds the earliest history entry for this exact command instance and removes it
				// from history before the undo runs.
				CommandExecution commandExecution = commandHistory.FirstOrDefault(c => c.parentCommand == commandToUndo);

				if (commandExecution == null)
				{
					BattleCoreLogger.Error("Could not find command in history!");
					return null;
				}
				command = commandExecution.parentCommand;
				commandHistory.Remove(commandExecution);
			}
			else
			{
				// Empty history logs an error and returns null, which Undo turns into a null
				// callback.
				if (commandHistory.Count == 0)
				{
					BattleCoreLogger.Error("Command history is empty!");
					return null;
				}

				CommandExecution lastExecution = commandHistory.Last();
				commandHistory.Remove(lastExecution);
				command = lastExecution.parentCommand;
			}

			return command;
		}

		public void CallWhenCurrentCommandCompletes(Action callback)
		{
			// While CheckCallbacks is dispatching, new callbacks are parked so the running
			// dispatch does not pick them up. Otherwise the callback is added once and fires right
			// away if nothing is executing.
			if (executingCallbacks)
			{
				noCommandsExecutingQueueSignal.Add(callback);
			}
			else
			{
				noCommandsExecutingSignal.AddOnce(callback);
				CheckCallbacks();
			}
		}

		public T CreatePlayerCommand<T>() where T : IPlayerCommand, new()
		{
			// Creates the command through the injector so its [Inject] properties are filled.
			return (T)injectionBinder.injector.Inject(new T());
		}

		public void CheckCallbacks()
		{
			if (currentlyExecutingCommands.Count != 0)
			{
				BattleCoreLogger.Log("Waiting for " + currentlyExecutingCommands.Count + " commands to complete.", BattleCoreLoggerType.PlayerCommand);
				return;
			}


			BattleCoreLogger.Log("All commands complete. Dispatching signal.", BattleCoreLoggerType.PlayerCommand);
			// The flag sends callbacks registered by dispatched callbacks into the queue; after
			// dispatch they are added back to the signal but wait for the next CheckCallbacks.
			executingCallbacks = true;
			noCommandsExecutingSignal.Dispatch();
			executingCallbacks = false;

			if (noCommandsExecutingQueueSignal.Count > 0)
			{
				foreach (Action queuedAction in noCommandsExecutingQueueSignal)
				{
					noCommandsExecutingSignal.AddOnce(queuedAction);
				}
				noCommandsExecutingQueueSignal.Clear();
			}
		}

		public bool IsIdle()
		{
			// Idle needs both the executor to report idle and the executing list to be empty.
			return commandExecutor.IsIdle && currentlyExecutingCommands.Count == 0;
		}
	}
}
