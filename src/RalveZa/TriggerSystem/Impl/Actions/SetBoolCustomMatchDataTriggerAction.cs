/*
 * Writes a boolean into the current match state's custom data under a string key, using the
 * indexer.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SetBoolCustomMatchData", "Set boolean in custom match data.", "Match", "Waits for given seconds.", "    Set custom match data with key ({0}) to ({1}).")]
public class SetBoolCustomMatchDataTriggerAction : TriggerAction {
    [TriggerParam(0, "Key")] private string key { get { return GetParamValue<string>(0); } }
    [TriggerParam(1, "Value")] private bool val { get { return GetParamValue<bool>(1); } }
    
    [Inject] public ICurrentMatchService currentMatchService { get; set; }
    
    public override IEnumerator Execute() {
        // The match is looked up from the service at run time, so the value lands in whichever
        // match is current when the trigger runs.
        currentMatchService.currentMatch.state.customData[key] = val;
        yield break;
    }
}
}
