/*
 * Switches match input on or off from bool parameter 0 and ends in the same step.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Execute Match Input Trigger action.
    /// </summary>
    [TriggerAction("SetMatchInput", "Set match input state", "UI", "Enabled/disables match input.", "    Set match input to ({0}).")]
    public class SetMatchInputTriggerAction : TriggerAction
    {
        [Inject]
        public IInputService inputService { get; set; }

        [TriggerParam(0, "State")]
        private bool state {
            get { return GetParamValue<bool>(0); }
        }

		public override IEnumerator Execute()
        {
            // The Generic flag and the MATCH_INPUT_GROUP name scope this change. The global input
            // action uses the Ftue flag and no group instead.
            inputService.SetInputState(state, InputStateFlags.Generic, "MATCH_INPUT_GROUP");
            
            yield break;
        }
    }
}
