/*
 * Shows or hides the player controls by dispatching bool parameter 0 on the visibility signal,
 * then ends in the same step.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	/// <summary>
	/// Sets player controls visibility.
	/// </summary>
	[TriggerAction("SetPlayerControlsVisibility", "Set player controls visibility", "UI", "Sets the visibility of player controls.", "    Set player controls visibility state to: ({0}).")]
	public class SetPlayerControlersVisibilityTriggerAction : TriggerAction
	{
		[Inject]
		public SetPlayerControlsVisibilitySignal setPlayerControlsVisibilitySignal {get; set;}

		[TriggerParam(0, "State")]
        private bool newState
        {
            get { return GetParamValue<bool>(0); }
        }

		public override IEnumerator Execute()
        {
			// Nothing here compares the value with the current visibility, so sending the same
			// state twice dispatches twice.
			setPlayerControlsVisibilitySignal.Dispatch(newState);
            yield break;
        }
    }
}
