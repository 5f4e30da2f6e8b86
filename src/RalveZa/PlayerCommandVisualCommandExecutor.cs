/*
 * Plays the visuals of executed player commands one execution at a time. QueueCommand enqueues
 * executions, and a loop coroutine started in Start dequeues them. For each one it takes the
 * "COMMAND_SERVICE" scene lock and plays every command through the visual registered for its type.
 * SetMode sets the mode handed to the visuals; when the mode is Off it completes and drops queued
 * work. HardResync shares currentCommand and the input flag with the loop, so it can cut playback
 * off and restart the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class PlayerCommandVisualCommandExecutor : View, IPlayerCommandExecutor
	{
		/// <summary>
		/// Maps a player command's runtime type to the visual component that plays it. It is filled
		/// once, in Start.
		/// </summary>
		private Dictionary<Type, VisualPlayerCommand> visualCommands;
		
		[Inject]
		public VisualCommandStartSignal visualStartSignal { get; set; }
		[Inject]
		public VisualCommandCompleteSignal visualCompleteSignal { get; set; }
		[Inject]
		public IInputService inputService { get; set; }		
		[Inject]
		public IMatchSceneLock matchSceneLock { get; set; }
		[Inject]
		public IPlayerCommandService playerCommandService { get; set; }

        [Inject]
        public HQKilledVisualSignal hqKilledVisualSignal { get; set; }

        [Inject]
        public HudMatchSettingsDisabledSignal hudMatchSettingsDisabledSignal { get; set; }

        [Inject]
        public UnitActionSystemController unitActionSystemController { get; set; }

        private Queue<CommandExecution> commandQueue;

		/// <summary>
		/// Also requires currentCommand to be null, because the loop dequeues an execution before
		/// playing it.
		/// </summary>
		public bool IsIdle { get { return commandQueue.Count == 0 && currentCommand == null; } }

		//we don't currently support multithreaded commands (no need)
		public CommandExecution currentCommand { get; private set; }

		private PlayerCommandExecutionMode currentVisualMode;

		public PlayerCommandVisualCommandExecutor()
		{
			visualCommands = new Dictionary<Type, VisualPlayerCommand>();
			commandQueue = new Queue<CommandExecution>();
		}

		/// <summary>
		/// Each visual command is added as a component on this game object. A command type not
		/// registered here is later logged and skipped. The loop starts only after registration is
		/// done.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			visualCommands.Add(typeof(AttackUnitPlayerCommand), gameObject.AddComponent<AttackUnitVisualPlayerCommand>());
			visualCommands.Add(typeof(CreateUnitPlayerCommand), gameObject.AddComponent<CreateUnitVisualPlayerCommand>());
			visualCommands.Add(typeof(LoadUnitPlayerCommand), gameObject.AddComponent<LoadUnitVisualPlayerCommand>());
			visualCommands.Add(typeof(UnloadUnitPlayerCommand), gameObject.AddComponent<UnloadUnitVisualPlayerCommand>());
			visualCommands.Add(typeof(WaitUnitPlayerCommand), gameObject.AddComponent<WaitUnitVisualPlayerCommand>());
			visualCommands.Add(typeof(StartNewTurnPlayerCommand), gameObject.AddComponent<StartNewTurnVisualPlayerCommand>());
			visualCommands.Add(typeof(EndTurnPlayerCommand), gameObject.AddComponent<EndTurnVisualPlayerCommand>());
			visualCommands.Add(typeof(GameOverPlayerCommand), gameObject.AddComponent<GameOverVisualPlayerCommand>());
			visualCommands.Add(typeof(SuperPowerTeleportPlayerCommand), gameObject.AddComponent<SuperPowerTeleportVisualPlayerCommand>());
			visualCommands.Add(typeof(SuperPowerHqLaserPlayerCommand), gameObject.AddComponent<SuperPowerHqLaserVisualPlayerCommand>());
			visualCommands.Add(typeof(SuperPowerBombPlayerCommand), gameObject.AddComponent<SuperPowerBombVisualPlayerCommand>());

			updateCommandsCoroutine = UpdateCommands();
			StartCoroutine(updateCommandsCoroutine);
		}

		public IEnumerator PlayVisualCommand(CommandExecution command)
		{
			// Plays each command/result pair in order. The start and complete signals are
			// dispatched for every pair, including pairs with no visual.
			foreach (var commandTuple in command)
			{
				visualStartSignal.Dispatch(commandTuple.command);

				//find the visual version of this command
				if (!visualCommands.ContainsKey(commandTuple.command.GetType()))
				{
					Logger.Warn("Could not find visual command for '" + commandTuple.command.GetType().Name + "' in visualController.");
					visualCompleteSignal.Dispatch(commandTuple.command);
					continue;
				}

				VisualPlayerCommand visual = visualCommands[commandTuple.command.GetType()];
				visual.commandExecuterFlags = commandTuple.command.commandExecuterFlags;

				Logger.Log("Playing '" + visual.GetType().Name + "'",GameLoggerLevel.PLAYER_COMMAND);

				
				// Input is disabled only when the result asks for it, and re-enabled after the
				// visual. inputDisabledByVisual lets HardResync restore input if playback is cut
				// off.
				bool disableInput = commandTuple.result.visualsDisableInput;
				if (disableInput)
				{
					inputService.SetInputState(false, InputStateFlags.Generic, "MATCH_INPUT_GROUP");
					inputDisabledByVisual = true;
				}


				// Undo executions call Undo instead of PlayCommandVisuals and skip the HQ kill
				// delay.
				if (command.isUndo)
				{
					yield return StartCoroutine(visual.Undo(commandTuple.result));
				}
				else
				{
                    // Needs both HqDestroyedExtensionKeys entries, and the kill cam must not be
                    // skipped. The settings HUD is disabled, the HQ kill visual is signalled, and
                    // the command waits for the delay. For example, 2.5 holds the visuals for 2.5
                    // seconds.
                    if (commandTuple.result.extensionData.ContainsKey<float>(HqDestroyedExtensionKeys.visualDelay) && 
                        commandTuple.result.extensionData.ContainsKey<UnitModel>(HqDestroyedExtensionKeys.unitKilled) &&
                        !GameProperties.skipHqKillCam)
                    {
                        hudMatchSettingsDisabledSignal.Dispatch(true);

                        UnitModel unit = commandTuple.result.extensionData.GetCustomData<UnitModel>(HqDestroyedExtensionKeys.unitKilled);
                        hqKilledVisualSignal.Dispatch(unit, commandTuple.result);

                        var delay = commandTuple.result.extensionData.GetCustomData<float>(HqDestroyedExtensionKeys.visualDelay);
                        yield return new WaitForSeconds(delay);
                    }

                    yield return StartCoroutine(visual.PlayCommandVisuals(commandTuple.result, currentVisualMode));
				}

				if (disableInput)
				{
					inputService.SetInputState(true, InputStateFlags.Generic, "MATCH_INPUT_GROUP");
					inputDisabledByVisual = false;
				}
					
				// Track events are handled after the visual finishes and before completion is
				// signalled.
				MatchSceneRoot.instance.matchTrackEventVisualService.HandleTracksEventResult(commandTuple);

				Logger.Log("Visuals complete for '" + visual.GetType().Name + "'. Dispatching executeEndSignal for '" + commandTuple.command + "'", GameLoggerLevel.PLAYER_COMMAND);
				visualCompleteSignal.Dispatch(commandTuple.command);
			}
		}

		/// <summary>
		/// Switching to Off completes and drops every queued execution. The execution currently
		/// playing is left to finish.
		/// </summary>
		public void SetMode(PlayerCommandExecutionMode executionMode)
		{
			currentVisualMode = executionMode;
			if (executionMode == PlayerCommandExecutionMode.Off)
			{
				//terminate queued commands
				foreach (var c in commandQueue)
				{
					c.Complete();
				}
				ClearCommandQueue();
			}
		}

		public void QueueCommand(CommandExecution newCommand)
		{
			// With visuals off, the execution is completed immediately and never queued.
			if(currentVisualMode == PlayerCommandExecutionMode.Off)
			{
				//Just complete the command, outputing any logging related
				Logger.Log("Completing command '" + newCommand.parentCommand.GetType().Name + "' because visuals are off.",GameLoggerLevel.PLAYER_COMMAND);
				newCommand.Complete();
			}
			else
			{
				Logger.Log("Enqueing visual command '" + newCommand.parentCommand.GetType().Name + "'.",GameLoggerLevel.PLAYER_COMMAND);
				commandQueue.Enqueue(newCommand);
			}
		}

        /// <summary>
        /// Kept so HardResync can stop the running coroutines.
        /// </summary>
        private IEnumerator playVisualCommandCoroutine = null;

        private IEnumerator updateCommandsCoroutine = null;

        private bool inputDisabledByVisual = false;

		private IEnumerator UpdateCommands()
		{
			// Runs until stopped. HardResync replaces it with a fresh instance.
			while(true)
			{
				//busy wait until command found
				while (commandQueue.Count == 0)
				{
					yield return null;
				}

				if (commandQueue.Count > 0)
				{
					currentCommand = commandQueue.Dequeue();

					//scene lock
					bool lockSucceeded = matchSceneLock.AddLockId("COMMAND_SERVICE");
					if (lockSucceeded)
					{
                        playVisualCommandCoroutine = PlayVisualCommand(currentCommand);
                        yield return StartCoroutine(playVisualCommandCoroutine);
                        playVisualCommandCoroutine = null;
						matchSceneLock.CleanLock("COMMAND_SERVICE");
					}
					else
					{
						foreach (var c in commandQueue)
						{
							c.Complete();
						}
						ClearCommandQueue();
						currentCommand.currentlyExecutingCommands.Clear();
					}
						
					// Every dequeued execution is completed, whether it played or not.
					// currentCommand is cleared before callbacks run, so IsIdle no longer counts
					// it.
					currentCommand.Complete();
					currentCommand = null;

					//for callbacks after commands after the queue is no longer busy.
					playerCommandService.CheckCallbacks();
				}
			}
		}

		public void ClearCommandQueue()
		{
			commandQueue.Clear();
		}

        /// <summary>
        /// Does nothing unless an execution is in progress. Otherwise it stops the loop and
        /// playback coroutines, and restores the input and scene lock they would have released. It
        /// then completes the current execution, cleans up the unit action managers and starts a
        /// new loop.
        /// </summary>
        public void HardResync()
        {
            if (currentCommand != null)
            {
                StopCoroutine(updateCommandsCoroutine);
                StopCoroutine(playVisualCommandCoroutine);
                playVisualCommandCoroutine = null;
                if (inputDisabledByVisual)
                {
                    inputService.SetInputState(true, InputStateFlags.Generic, "MATCH_INPUT_GROUP");
                    inputDisabledByVisual = false;
                }
                matchSceneLock.CleanLock("COMMAND_SERVICE");
                currentCommand.Complete();
                currentCommand.currentlyExecutingCommands.Clear();
                currentCommand = null;
                unitActionSystemController.CleanUpManagers(true, true);
                updateCommandsCoroutine = UpdateCommands();
                StartCoroutine(updateCommandsCoroutine);
            }
        }
    }
}
