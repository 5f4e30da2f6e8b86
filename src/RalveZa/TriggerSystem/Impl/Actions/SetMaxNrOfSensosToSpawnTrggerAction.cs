/*
 * Sets how many HQ units a player may have deployed. Parameter 0 is the limit and parameter 1 is
 * the player.
 */
using System.Collections;
using RalveZa;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Execute SetMaxNrOfSensosToSpawn trigger action.
    /// </summary>
    [TriggerAction("SetMaxNrOfSensosToSpawnTrggerAction", "SetMaxNrOfSensosToSpawnTrggerAction", "Player", "SetMaxNrOfSensosToSpawnTrggerAction.", "    Set max number of Sensos to be able to spawn to ({0}) for player ({1})")]
    public class SetMaxNrOfSensosToSpawnTrggerAction : TriggerAction
    {
        [TriggerParam(0, "Value")]
        private int newMaxNumberOfSensos
        {
            get { return GetParamValue<int>(0); }
        }

        [TriggerParam(1, "Player")]
        private PlayerStateModel player
        {
            get { return GetParamValue<PlayerStateModel>(1); }
        }
        
        public override IEnumerator Execute()
        {
            // Any int, including zero or a negative value, is written as given onto the player
            // state model. No signal is dispatched here.
            player.maxDeployedHQUnits = newMaxNumberOfSensos;
            yield break;
        }
    }
}
