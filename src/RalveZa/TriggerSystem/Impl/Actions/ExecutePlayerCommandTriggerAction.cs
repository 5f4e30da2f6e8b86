/*
 * Base class for actions that run a single player command. It creates the command, sets its
 * executer flags and lets the subclass fill it in through Init. If Init returns true, it executes
 * the command and waits frame by frame for the completion callback.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions {
	public abstract class ExecutePlayerCommandTriggerAction<TPlayerCommand> : TriggerAction where TPlayerCommand : IPlayerCommand, new() {
		[Inject] public IPlayerCommandService playerCommandService { get; set; }

		bool waitingForCommandToComplete;

		public override IEnumerator Execute() {
			TPlayerCommand command = playerCommandService.CreatePlayerCommand<TPlayerCommand>();
			command.commandExecuterFlags = 17L;

			if (Init(command))
			{
				waitingForCommandToComplete = true;
				playerCommandService.Execute(command, (cmd) => { waitingForCommandToComplete = false; });
				while (waitingForCommandToComplete) {
					yield return null;
				}
			}
		}

		/// <summary>
		/// Returning false skips execution, so the action ends without running the command.
		/// </summary>
		protected abstract bool Init(TPlayerCommand playerCommand);
	}
}
