/*
 * Turns global input on or off. Execute hands bool parameter 0 to the input service with the Ftue
 * flag and no group name, then ends in the same step.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Execute UI Trigger action.
    /// </summary>
    [TriggerAction("SetGlobalInputState", "Set global input state", "UI", "Enables/disables global input.", "    Set global input enabled state to ({0}).")]
    public class SetInputAction : TriggerAction
    {
        [Inject]
        public IInputService inputService { get; set; }

        [TriggerParam(0, "Enabled")]
        private bool enabledState {
            get { return GetParamValue<bool>(0); }
        }
        
		public override IEnumerator Execute()
        {
            // The match input action passes the Generic flag and a named group, while this call
            // uses InputStateFlags.Ftue with a null group.
            inputService.SetInputState(enabledState, InputStateFlags.Ftue, null);
            
            yield break;
        }
    }
}
