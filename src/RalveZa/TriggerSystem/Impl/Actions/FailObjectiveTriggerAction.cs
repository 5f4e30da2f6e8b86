/*
 * Marks one of a player's objectives as failed and, if that objective is primary, issues a
 * game-over command. The objective is found by id in the player's objective states; if none
 * matches, an error is logged and nothing else happens. Progress listeners are notified before the
 * primary check. The game-over command is initialised with the opponent's id and the reason
 * parameter.
 */
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa.TriggerSystem.Impl.Actions {
	[TriggerActionAttribute("FailObjective", "Fail objective", "Objectives",
		"Fail given objective.",
		"    Fail ({0}) objective for ({1}). If all primary objectives fail, end and lose the match.")]
	public class FailObjectiveTriggerAction : TriggerAction
	{
		#pragma warning disable 0649
		[Inject] public IPlayerCommandService playerCommandService { get; set; }
		[Inject] public IMissionObjectiveDataProvider objectiveData { get; set; }
		[Inject] public ObjectiveProgressUpdatedSignal objectiveProgressUpdatedSignal { get; set; }
		[Inject] public ICurrentMatchService currentMatchService { get; set; }

		private string objectiveTriggerFileId {
			[TriggerParam(0, "Objective ID")] 
			get { return GetParamValue<string>(0); }
		}

		private PlayerStateModel player {
			[TriggerParam(1, "Player")]
			get { return GetParamValue<PlayerStateModel>(1); }
		}
		
		private GameOverReason reason {
			[TriggerParam(2, "Reason")]
			get { return GetParamValue<GameOverReason>(2); }
		}

		public override IEnumerator Execute()
		{
			List<ObjectiveStateModel> objectiveStates = player.objectiveStates;
			
			// Find returns the first matching state, so if ids are duplicated, only the first one
			// is failed.
			ObjectiveStateModel state = objectiveStates.Find(delegate(ObjectiveStateModel objectiveState) {
				return objectiveState.objectiveId == objectiveTriggerFileId;
			});
			
			if (state == null) {
				Logger.Error("Could not find object with ID " + objectiveTriggerFileId + " in player with " + player.id + ".");
				yield break;
			}
			
			state.state = ObjectiveState.Failed;
			
			objectiveProgressUpdatedSignal.Dispatch(player, objectiveTriggerFileId, true);
			
			// The objective definition is looked up by id only to check IsPrimary; a non-primary
			// failure just updates progress.
			var d = objectiveData[state.objectiveId];
			if (d.IsPrimary()) {
				var gameOverPlayerCommand = playerCommandService.CreatePlayerCommand<GameOverPlayerCommand>();
				var playerState = currentMatchService.currentMatch.state.playerStates.GetOpponent(player);
				gameOverPlayerCommand.Init(playerState.id, reason);
				
				// Executed without a completion callback and not awaited, so the action ends right
				// after issuing the command.
				playerCommandService.Execute(gameOverPlayerCommand);
			}
        }

	}
}
