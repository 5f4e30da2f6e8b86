/*
 * Copies one boolean onto the match camera service's flag for disabling the controlled camera
 * during turn transitions, without waiting for anything.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;

[TriggerAction("SetDisableControlledCameraInTurnTransition", "Set disable controlled camera in turn transition.", "Player", "Set disable controlled camera in turn transition.", "    Set disable controlled camera in turn transition to ({0})")]
public class SetDisableControlledCameraInTurnTransitionTriggerAction : TriggerAction {
    [TriggerParam(0, "state")] private bool state { get { return GetParamValue<bool>(0); } }
    
    [Inject] public IMatchCameraService matchCameraService {get; set;}

    public override IEnumerator Execute() {
        // true disables the controlled camera during transitions and false clears that setting;
        // the value is read from parameter 0 at this moment.
        matchCameraService.disableControlledCameraInTurnTransition = state;

        yield break;
    }
}
}
