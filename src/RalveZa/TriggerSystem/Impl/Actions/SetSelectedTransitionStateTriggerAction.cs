/*
 * Allows or forbids the entity selection state machine to move into its selected state by writing
 * bool parameter 0 onto the machine's blackboard data.
 */
using System.Collections;
using RalveZa.EntitySelectionSystem;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("SetSelectedTransitionEnabled", "Allow/Disallow Selected state transition", "Match", "Disables/Enalbes the ability to transition to selected state", "    Transition to selected state is set to ({0})")]
    public class SetSelectedTransitionStateTriggerAction : TriggerAction
    {
        [Inject]
        public IStateMachine<EntitySelectionBlackboard> highLevelStateMachine { get; set; }

        [TriggerParam(0, "Enabled")]
        private bool transitionEnabled 
        {
            get { return GetParamValue<bool>(0); }
        }

        public override IEnumerator Execute()
        {
            // The flag is stored on the blackboard data rather than on one state, so it stays in
            // effect whichever state is current.
            highLevelStateMachine.data.isSelectedStateTransitionAllowed = transitionEnabled;

            yield break;
        }

    }
}
