/*
 * Suspends or resumes player controls by dispatching bool parameter 0 on the suspension signal.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	/// <summary>
	/// Sets player controls suspended.
	/// </summary>
	[TriggerAction("SetPlayerControlsSuspended", "Suspend player controls", "UI", "Suspends/disables player controls.", "    Set player controls suspension state to: ({0}).")]
	public class SetPlayerControlsSuspendedTriggerAction : TriggerAction
	{
		[Inject]
		public SetPlayerControlsSuspendedSignal setPlayerControlsSuspendedSignal {get; set;}

		[TriggerParam(0, "State")]
        private bool newState
        {
            get { return GetParamValue<bool>(0); }
        }

		public override IEnumerator Execute()
        {
			// The flag is sent every time without comparing it to the current suspension state,
			// and the action ends right after.
			setPlayerControlsSuspendedSignal.Dispatch(newState);
            yield break;
        }
    }
}
