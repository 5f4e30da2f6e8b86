/*
 * Switches cinematic mode on or off by dispatching the chosen boolean on the cinematic mode
 * signal; listeners apply the change and the action ends immediately.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SetCinematicModeTriggerAction", "Set cinematic mode", "UI", "Set the cinmatice mode state.", "    Set the cinematic mode to ({0}).")]
public class SetCinematicModeTriggerAction : TriggerAction {
    [TriggerParam(0, "Cinematic on?")]	private bool	newState	{ get { return GetParamValue<bool>(0); } }
    
    [Inject] public SetCinematicModeSignal setCinematicModeSignal { get; set; }
    
    public override IEnumerator Execute() {
        // true turns the mode on and false turns it off, as the parameter label states.
        setCinematicModeSignal.Dispatch(newState);
        yield break;
    }
}
}
