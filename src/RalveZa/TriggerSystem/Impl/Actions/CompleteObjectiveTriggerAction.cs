/*
 * Marks one objective of the player given in parameter 1 as complete and announces the progress
 * through a signal. It then scans all of that player's objective states. If no primary objective
 * remains incomplete, it builds a game-over player command for that player with the reason in
 * parameter 2 and executes it. An objective ID the player does not hold logs an error and changes
 * nothing.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("CompleteObjective", "Complete objective", "Objectives", "Complete given objective.",
        "     Complete ({0}) objective for ({1}). If all primary objectives are complete, end and win the match.")]
    public class CompleteObjectiveTriggerAction : TriggerAction
    {
        [Inject]
        public IPlayerCommandService playerCommandService {get;set;}
        
        [Inject]
        public IMissionObjectiveDataProvider objectiveData {get;set;}

        [Inject]
        public ObjectiveProgressUpdatedSignal objectiveProgressUpdatedSignal { get; set; }

        [TriggerParam(0, "Objective ID")]
        private string objectiveTriggerFileId
        {
            get { return GetParamValue<string>(0); }
        }

        [TriggerParam(1, "Player")]
        private PlayerStateModel player
        {
            get { return GetParamValue<PlayerStateModel>(1); }
        }

        [TriggerParam(2, "Reason")]
        private GameOverReason reason
        {
            get { return GetParamValue<GameOverReason>(2); }
        }

        public override IEnumerator Execute()
        {
            // The same list is used twice: once to find the target entry, and again for the
            // primary-objective scan after the update.
            var objectiveStates = player.objectiveStates;
            // List.Find returns null when no entry matches, and the next check handles that case.
            var entry = objectiveStates.Find((state) => { return state.objectiveId == objectiveTriggerFileId; });

            if (entry == null)
            {
                Logger.Error($"Could not find object with ID {objectiveTriggerFileId} in player with {player.id}.");
                yield break;
            }

            // The state is set before the scan so that the objective just completed counts toward
            // the all-primary check.
            entry.state = ObjectiveState.Complete;
            objectiveProgressUpdatedSignal.Dispatch(player, objectiveTriggerFileId, true);

            // Check that player has completed all primary objectives.
            var unfinishedObjective = objectiveStates.Find((state) =>
                        { return objectiveData[state.objectiveId].IsPrimary() && state.state != ObjectiveState.Complete; });

            // Worked example: A is primary and now Complete, B is secondary and open. The scan
            // skips B because it is not primary, Find returns null, and the match ends. If a
            // second primary C were still open, Find would return C and nothing further happens.
            if (unfinishedObjective == null)
            {
                // The command comes from the service factory and must be initialised with the
                // player's id and the reason before it is executed.
                var endCommand = playerCommandService.CreatePlayerCommand<GameOverPlayerCommand>();
                endCommand.Init(player.id, reason);

                playerCommandService.Execute(endCommand, null, true);
            }
        }
    }
}
