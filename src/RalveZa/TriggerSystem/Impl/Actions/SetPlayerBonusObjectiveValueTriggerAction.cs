/*
 * Overwrites a player's bonus objective points with parameter 1 and tells the HUD the score
 * changed, passing both the old and the new value.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Execute SetPlayerObjectiveBonus trigger action.
    /// </summary>
    [TriggerAction("SetPlayerBonusObjectiveScore", "Set player bonus score.", "Player", "Sets player bonus score.", "    Set bonus score for ({0}) to ({1}).")]
    public class SetPlayerBonusObjectiveValueTriggerAction : TriggerAction
    {
        [Inject]
        public HudUpdatePlayerScoreSignal updatePlayerScoreSignal { get; set; }

        [TriggerParam(0, "Player")]
        private PlayerStateModel player
        {
            get { return GetParamValue<PlayerStateModel>(0); }
        }

        [TriggerParam(1, "Score")]
        private int newValue
        {
            get { return GetParamValue<int>(1); }
        }
        
        public override IEnumerator Execute()
        {
            // The old value must be read before the assignment. For example, changing 40 to 100
            // dispatches (player, 40, 100). Setting the same value still dispatches.
            int oldScore = player.objectivesBonusPoints;
            player.objectivesBonusPoints = newValue;
            updatePlayerScoreSignal.Dispatch(player, oldScore, player.objectivesBonusPoints);
            yield break;
        }
    }
}
