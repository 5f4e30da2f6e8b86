/*
 * Replaces a player's funds income list with integers parsed from the comma-separated string in
 * parameter 1.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Execute SetPlayerFunds trigger action.
    /// </summary>
    [TriggerAction("SetPlayerFundsIncome", "Set player funds income.", "Player", "Set player funds income.", "    Set player funds income for ({0}) to ({1}).")]
    public class SetPlayerIncomeFundsTriggerAction : TriggerAction
    {
        [Inject]
        public IGameObjectService<PlayerStateModel> playerGameObjectService { get; set; }

        [TriggerParam(0, "Player")]
        private PlayerStateModel playerState
        {
            get { return GetParamValue<PlayerStateModel>(0); }
        }

        [TriggerParam(1, "Funds")]
        private string fundsIncome
        {
            get { return GetParamValue<string>(1); }
        }

        public override IEnumerator Execute()
        {
            try
            {
                // For example, "3, 5,8" becomes [3, 5, 8], because int.Parse accepts surrounding
                // spaces.
                string[] rawFundsIncome = fundsIncome.Split(',');
                
                var fundsList = rawFundsIncome.Select(int.Parse).ToList();
                if (fundsList != null && fundsList.Count > 0)
                {
                    // A new list built from the parsed values is assigned to the player state.
                    playerState.fundsIncome = new List<int>(fundsList);
                }
            }
            catch (Exception e)
            {
                // A null string, a non-integer entry such as the empty piece in "3,,8", or a value
                // outside int range lands here. Nothing has been assigned at that point, so the
                // old list stays.
                Logger.Error("Could not convert funds income string! : " + e);
            }

            yield break;
        }
    }
}
