/*
 * Sets the enableTurnEndConfirmation flag on the battle flow's init-match state data. If the state
 * machine is in any other state, the parameter is ignored.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions {
    [TriggerActionAttribute("EnableTurnEndConfirmationTriggerAction", "Set end turn confirmation to be enabled.", "Player",
		"Set end turn confirmation to be enabled.",
		"    Set end turn confirmation to be ({0})")]
	public class EnableTurnEndConfirmationTriggerAction : TriggerAction {
		private bool enable {
			[TriggerParam(0, "enable")]
			get { return GetParamValue<bool>(0); }
		}

		[Inject] public IStateMachine<BattleFlowBlackboard> battleFlowStateMachine { get; set; }

		public override IEnumerator Execute() {
			// The type check means the setting takes effect only while the current state is
			// BattleFlowInitMatchState.
			if (battleFlowStateMachine.currentState is BattleFlowInitMatchState) {
				BattleFlowInitMatchState initMatchState = battleFlowStateMachine.currentState as BattleFlowInitMatchState;
				initMatchState.data.enableTurnEndConfirmation = enable;
			}

			yield break;
		}
	}
}
