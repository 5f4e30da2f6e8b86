/*
 * Locks or unlocks the end turn button by dispatching the chosen state on its lock signal; the
 * button's listeners apply it and the action ends at once.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SetEndTurnLocked", "Set locked state of End turn button.", "UI", "Set locked state of End turn button.", "    Set End Turn locked state to ({0})")]
public class SetEndTurnLockedTriggerAction : TriggerAction {
    [TriggerParam(0, "isLocked")]		private bool	isLocked	{ get { return GetParamValue<bool>(0); } }
    
    [Inject] public EndTurnButtonSetLockedSignal endTurnButtonSetLockedSignal { get; set; }
    
    public override IEnumerator Execute() {
        // true locks the button and false unlocks it.
        endTurnButtonSetLockedSignal.Dispatch(isLocked);

        yield break;
    }
}
}
