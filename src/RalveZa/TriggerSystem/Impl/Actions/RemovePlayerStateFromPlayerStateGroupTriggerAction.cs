/*
 * Takes one player state out of a player state group when the trigger runs, doing the work at once
 * and ending the coroutine without yielding.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using RalveZa.TriggerSystem.Bridge;
    using Logger = RalveZa.Logger;
    
    [TriggerAction("RemovePlayerStateFromPlayerStateGroup", "Remove player from player group", "Player", "Removes a player from a player group.", "    Remove ({0}) from ({1}).")]
    public class RemovePlayerStateFromPlayerStateGroupTriggerAction : TriggerAction
    {
        /// <summary>
        /// Each parameter property re-reads its value through GetParamValue by index, so index 0 is
        /// the player and index 1 the group, matching the placeholders in the summary text.
        /// </summary>
        [TriggerParam(0, "Player")] private PlayerStateModel playerState { get { return GetParamValue<PlayerStateModel>(0); } }
        [TriggerParam(1, "Player group")] private PlayerStateCollection playerStateGroup { get { return GetParamValue<PlayerStateCollection>(1); } }
        
        public override IEnumerator Execute()
        {
            playerStateGroup.Remove(playerState);
            yield break;
        }
    }
}
