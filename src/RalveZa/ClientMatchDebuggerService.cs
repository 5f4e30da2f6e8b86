/*
 * Watches battle command completion for visual softlocks and builds text debug reports about the
 * current match. PostConstruct subscribes to the model-complete, visual-complete and game-opened
 * signals and starts a coroutine on the operation executor; Cleanup undoes both. On each
 * resumption the coroutine sends any pending report and runs the softlock check. The model and
 * visual handlers record the latest command of each kind, and the check times how long the visual
 * side stays behind the model side while the battle state machine is processing commands. When
 * that time reaches the configured threshold, it logs, queues a report and dispatches the
 * exit-match signal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace RalveZa
{
	public class ClientMatchDebuggerService : IClientMatchDebuggerService
	{
		/// <summary>
		/// Set at the end of PostConstruct and cleared in Cleanup, so it is null before
		/// construction finishes and after cleanup.
		/// </summary>
		public static ClientMatchDebuggerService Instance = null;

		[Inject] public IBattleNetworkMessageService battleNetworkMessageService { get; set; }
		[Inject] public IBattleNetworkService battleNetworkService { get; set; }
		[Inject] public IPlayerCommandSerializer<string> playerCommandSerializer { get; set; }
		[Inject] public ICurrentMatchService currentMatchService { get; set; }
		[Inject] public IOperationExecutor operationExecutor { get; set; }
		[Inject] public IMatchPlayers matchPlayers { get; set; }
		[Inject] public IPlayerCommandService playerCommandService { get; set; }
		[Inject] public ExitMatchSignal exitMatchSignal { get; set; }
		[Inject] public ModelCommandCompleteSignal modelCommandCompleteSignal { get; set; }
		[Inject] public VisualCommandCompleteSignal visualCompleteSignal { get; set; }
		[Inject] public IPlayerCommandExecutor playerCommandExecutor { get; set; }
		[Inject] public IStateMachine<BattleFlowBlackboard> battleFlowStateMachine { get; set; }
		[Inject] public IMatchTimer matchTimer { get; set; }
		[Inject] public LootCollectedSignal lootCollectedSignal { get; set; }
		[Inject] public GameOpenedSignal gameOpenedSignal { get; set; }

		/// <summary>
		/// Set by StopUpdateLoop and read at the top of each coroutine iteration, so stopping takes
		/// effect on the next resumption rather than at once.
		/// </summary>
		private bool stopUpdateLoop;

		private IPlayerCommand lastModelCommandComplete;
		private IPlayerCommand lastVisualCommandComplete;
		private IPlayerCommand lastCheckVisualCommand;
		/// <summary>
		/// Seconds of unscaled time the visual side has stayed on lastCheckVisualCommand while
		/// behind the model side.
		/// </summary>
		private float lastCheckVisualCommandCounter;

		/// <summary>
		/// Static, so a queued report outlives the instance; it holds at most one report, and a
		/// newer one replaces an unsent one.
		/// </summary>
		private static string debugReportToSend;


		[PostConstruct]
		public void PostConstruct()
		{
			modelCommandCompleteSignal.AddListener(OnModelCommandComplete);
			visualCompleteSignal.AddListener(OnVisualComplete);
			gameOpenedSignal.AddListener(OnGameOpened);

			StartUpdateLoop();
			Instance = this;
		}

		public void Cleanup()
		{
			Instance = null;
			modelCommandCompleteSignal.RemoveListener(OnModelCommandComplete);
			visualCompleteSignal.RemoveListener(OnVisualComplete);
			gameOpenedSignal.RemoveListener(OnGameOpened);

			StopUpdateLoop();
		}

		private void OnGameOpened() 
		{
			Clear();
		}

		private void OnModelCommandComplete(IPlayerCommand command, IPlayerCommandResult result) 
		{
			lastModelCommandComplete = command;
		}

		private void OnVisualComplete(IPlayerCommand playerCommand) 
		{
			// A visual completion is recorded only once some model completion has been seen since
			// the last Clear.
			if (lastModelCommandComplete != null)
				lastVisualCommandComplete = playerCommand;
		}

		private void StartUpdateLoop()
		{
			stopUpdateLoop = false;
			operationExecutor.Execute(UpdateLoop());
		}

		private void StopUpdateLoop()
		{
			stopUpdateLoop = true;
		}

		private IEnumerator UpdateLoop()
		{
			while (true)
			{
				if (stopUpdateLoop)
					yield break;

				try
				{
					UpdateCheckToSendMatchDebugReport();
					UpdateDetectVisualSoftlock();
				}
				catch(Exception e)
				{
					Logger.Error(e.Message);
					Logger.Error(e.StackTrace);
				}

				yield return null;
			}
		}

		private void UpdateCheckToSendMatchDebugReport()
		{
			// The pending report stays queued until the network service is running and the send
			// flag is on; it is cleared only after the send call returns.
			if (debugReportToSend != null && battleNetworkService.isRunning && GameProperties.battleNetworkSendDebugReport)
			{
				battleNetworkMessageService.DEBUG_SendDebugMessage(debugReportToSend);
				debugReportToSend = null;
			}
		}

		private void UpdateDetectVisualSoftlock()
		{
			if (!GameProperties.visualsSoftlockCheck)
				return;

			if (!battleNetworkService.isRunning)
				return;

			// Outside the start-new-turn, player-turn and turn-ended states the timer is reset, so
			// time spent elsewhere never counts toward a softlock.
			if (battleFlowStateMachine.currentState as BattleFlowStartNewTurnState == null &&
				battleFlowStateMachine.currentState as BattleFlowPlayerTurnState == null &&
				battleFlowStateMachine.currentState as BattleFlowPlayerTurnEndedState == null)
			{
				// Ignore this check when it's not processing commands

				lastCheckVisualCommandCounter = 0;
				return;
			}

			bool visualSoftlockDetected = false;

			// Commands are compared by reference, giving three cases: visual has caught up with
			// model (reset), visual is behind and has not moved since the last check (accumulate),
			// or visual moved to a new command (restart timing from it). With a threshold of 5 and
			// frames of 0.5 s, the tenth stalled frame brings the counter to 5.0 and flags the
			// softlock. Once at or above the threshold, the guard stops further increments, so it
			// fires once until the counter is reset.
			if (lastVisualCommandComplete == lastModelCommandComplete)
			{
				lastCheckVisualCommandCounter = 0;
			}
			else if (lastCheckVisualCommand == lastVisualCommandComplete)
			{
				if (lastCheckVisualCommandCounter < GameProperties.visualsSoftlockThreshold)
				{
					lastCheckVisualCommandCounter += Time.unscaledDeltaTime;

					if (lastCheckVisualCommandCounter >= GameProperties.visualsSoftlockThreshold)
					{
						visualSoftlockDetected = true;
					}
				}
			}
			else
			{
				lastCheckVisualCommandCounter = 0;
				lastCheckVisualCommand = lastVisualCommandComplete;
			}

			if (visualSoftlockDetected)
			{
				HandleVisualSoftLock();
			}
		}

		private void HandleVisualSoftLock()
		{
			// The report is queued rather than sent here; the loop sends it on a later iteration
			// if the network service is still running.
			if (GameProperties.battleNetworkSendDebugReport)
				debugReportToSend = GetDebugReport(DebugReportReason.VisualSoftlock);
			
			Logger.Warn("MatchId: " + currentMatchService.currentMatch.id);
			Logger.Warn("Visual softlock detected!" + (debugReportToSend == null ? string.Empty : "\n" + debugReportToSend));

			ExitMatchSignalParams exitMatchSignalParams = new ExitMatchSignalParams(currentMatchService.currentMatch.vo, null, null);
			exitMatchSignal.Dispatch(exitMatchSignalParams);
		}

		/// <summary>
		/// Nothing is built, sent or logged when the send flag is off. With delaySend the report
		/// replaces any queued one and goes out through the update loop; otherwise it is sent at
		/// once.
		/// </summary>
		public void SendDebugReport(DebugReportReason debugReportReason = DebugReportReason.Unknown, string message = null, bool delaySend = false)
		{
			if (GameProperties.battleNetworkSendDebugReport)
			{
				string report = GetDebugReport(debugReportReason);
				report += message == null ? string.Empty : "\n" + message;

				if (delaySend)
				{
					debugReportToSend = report;
				}
				else
				{
					battleNetworkMessageService.DEBUG_SendDebugMessage(report);
				}

				Logger.Warn("MatchId: " + currentMatchService.currentMatch.id);
				Logger.Warn(report);
			}
		}

		public void ClearOnResyncMatc() 
		{
			Clear();
		}

		public void Clear()
		{
			// With both recorded commands null, the softlock check sees them as equal and keeps
			// resetting the counter until new completions arrive.
			lastModelCommandComplete = null;
			lastVisualCommandComplete = null;

			lastCheckVisualCommandCounter = 0;
		}

		private string GetDebugReport(DebugReportReason debugReportReason = DebugReportReason.Unknown)
		{
			// If anything throws, the text gathered so far is kept and "Failed to generate
			// report!" is appended, so the caller always gets a string.
			string matchDebug = string.Empty;

			try
			{
				matchDebug += "DebugReportReason: " + debugReportReason + "\n";
				matchDebug += "CurrentCommandCounter: " + playerCommandService.commandCounter + "\n";
				matchDebug += "CurrentTurnTaker: " + (matchPlayers.currentPlayer == null ? "???" : matchPlayers.currentPlayer.id) + "\n";
				matchDebug += "---- CommandHistory ----:" + (matchPlayers.currentPlayer == null ? "???" : matchPlayers.currentPlayer.id) + "\n";

				List<CommandExecution> commandHistory = this.playerCommandService.commandHistory;

				// Only the last ten history entries are listed: with 25 entries i runs from 15 to
				// 24, and with 3 entries from 0 to 2.
				for (int i = Math.Max(0, commandHistory.Count - 10); i < commandHistory.Count; i++)
				{
					CommandExecution commandHistoryEntry = commandHistory[i];

					string entryLog;

					// Start-new-turn entries get a fixed marker instead of being serialized. Other
					// entries are prefixed U for undo or E otherwise, then the command number.
					if (commandHistoryEntry.parentCommand is StartNewTurnPlayerCommand)
					{
						entryLog = "  E : -- : *** StartNewTurnPlayerCommand ***";
					}
					else
					{
						entryLog = (commandHistoryEntry.isUndo ? "  U :" : "  E :") +
									commandHistoryEntry.commandNr + 
									" : " + 
									playerCommandSerializer.SerializeCommand(commandHistoryEntry.parentCommand);
					}

					matchDebug += entryLog + "\n";
				}

				if (playerCommandExecutor.currentCommand != null)
					matchDebug += "Current VisualCommand: " + playerCommandExecutor.currentCommand.commandNr + "\n";
			}
			catch (Exception)
			{
				matchDebug += "Failed to generate report!";
			}
			
			return matchDebug;
		}
	}
}
