/*
 * Overwrites the current match's turn counter with one less than the entered turn, so entering 5
 * stores 4 and entering 1 stores 0.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SetCurrentTurn", "Set the current turn", "Ftue", "Sets the current turn to a value", "    Set the current turn to ({0}).")]
public class SetCurrentTurnTriggerAction : TriggerAction {
    [TriggerParam(0, "Turn")] private int turnValue { get { return GetParamValue<int>(0);} }
    [Inject] public ICurrentMatchService currentMatchService { get; set; }
    
    public override IEnumerator Execute() {
        // The counter is replaced rather than decremented, so running the action twice with 5
        // still leaves 4.
        currentMatchService.currentMatch.state.currentTurn = turnValue - 1;

        yield break;
    }
}
}
