/*
 * Replaces a player's custom state data with a given string, directly on the player model and
 * without any signal, finishing at once.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SetCustomStateData", "Set custom state of match.", "Player", "Set custom state data for this match", "    Custom state data to ({0}) for player ({1})")]
public class SetCustomStateDataTriggerAction : TriggerAction {
    [TriggerParam(0, "State")]		private string				matchState	{ get { return GetParamValue<string>(0); } }
    [TriggerParam(1, "Player")]		private PlayerStateModel	player		{ get { return GetParamValue<PlayerStateModel>(1); } }
    
    public override IEnumerator Execute() {
        // The previous string is discarded, and an empty or null parameter is written as it is.
        player.customStateData = matchState;
        
        yield break;
    }
}
}
