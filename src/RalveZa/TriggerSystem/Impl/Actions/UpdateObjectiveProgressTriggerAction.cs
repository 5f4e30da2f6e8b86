/*
 * Trigger action that sets a player's progress on one objective and then announces the change
 * through a signal. Execute searches the player's objective states for a matching ID. A missing
 * match logs an error and ends the action with nothing changed. Otherwise the progress is written
 * and the signal is dispatched.
 */
using System;
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("UpdateObjectiveProgress", "Update objective progress", "Objectives", "Updates the progress of the given objective.", "    Update the progress of the ({0}) objective for ({1}) to ({2}).")]
    public class UpdateObjectiveProgressTriggerAction : TriggerAction
    {
        [Inject]
        public ObjectiveProgressUpdatedSignal objectiveProgressUpdatedSignal { get; set; }

        [TriggerParam(0, "Objective ID")]
        private string objectiveTriggerFileId
        {
            get {return GetParamValue<string>(0); }
        }

        [TriggerParam(1, "Player")]
        private PlayerStateModel player
        {
            get {return GetParamValue<PlayerStateModel>(1); }
        }

        [TriggerParam(2, "Progress")]
        private int progress
        {
            get {return GetParamValue<int>(2); }
        }

        public override IEnumerator Execute()
        {
            // The predicate matches objectiveId by string equality. The first matching state is
            // used, and a miss yields null, which is handled below.
            var objectiveState = player.objectiveStates.Find(delegate(ObjectiveStateModel state)
            {
                return state.objectiveId == objectiveTriggerFileId;
            });

            // When no state matches, the error logs both the objective ID and the player's id, and
            // the signal is not sent.
            if (objectiveState == null)
            {
                Logger.Error(string.Format("Could not find object with ID {0} in player with {1}.", objectiveTriggerFileId, player.id));
                yield break;
            }

            // Progress is assigned before the dispatch, so listeners see the new value. It is
            // overwritten, not added to.
            objectiveState.progress = progress;
            objectiveProgressUpdatedSignal.Dispatch(player, objectiveTriggerFileId, false);
        }
    }
}
