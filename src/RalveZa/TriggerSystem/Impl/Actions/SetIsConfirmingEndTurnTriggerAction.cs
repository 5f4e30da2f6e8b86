/*
 * Sets the end-turn confirmation flag on the battle flow's player turn state from bool parameter
 * 0. It does nothing when the state machine is in any other state.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Execute Set is confirming end turn trigger action.
    /// </summary>
    [TriggerAction("SetIsConfirmingEndTurnTriggerAction", "Set is confirming end turn.", "Player", "Set is confirming end turn.", "    Set is confirming end turn to be ({0})")]
    public class SetIsConfirmingEndTurnTriggerAction : TriggerAction
    {
        [TriggerParam(0, "isConfirming")]
        private bool isConfirming
        {
            get { return GetParamValue<bool>(0); }
        }

        [Inject]
        public IStateMachine<BattleFlowBlackboard> battleFlowStateMachine { get; set; }

        public override IEnumerator Execute()
        {
            // The is check is also false when the current state is null, so outside a player turn
            // the action completes silently and writes nothing.
            if (battleFlowStateMachine.currentState is BattleFlowPlayerTurnState)
            {
                var battleFlowPlayerTurnState = battleFlowStateMachine.currentState as BattleFlowPlayerTurnState;
                battleFlowPlayerTurnState.data.isConfirmingEndTurn = isConfirming;
            }

            yield break;
        }
    }
}
