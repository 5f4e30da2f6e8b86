/*
 * Sets a player's funds to parameter 1, tells the HUD the old and new amounts, then pauses the
 * trigger for 0.2 seconds.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
		/// <summary>
		/// Execute SetPlayerFunds trigger action.
		/// </summary>
		[TriggerAction("SetPlayerFunds", "Set player funds.", "Player", "Set player funds to.", "    Set funds for ({0}) to ({1}).")]
		public class SetPlayerFundsTriggerAction : TriggerAction
		{
				[Inject]
				public IGameObjectService<PlayerStateModel> playerGameObjectService { get; set; }

				[Inject]
				public HudUpdatePlayerFundsSignal updatePlayerFundsSignal { get; set; }

				[TriggerParam(0, "Player")]
				private PlayerStateModel playerState
				{
						get { return GetParamValue<PlayerStateModel>(0); }
				}

				[TriggerParam(1, "Funds")]
				private int newFunds
				{
						get { return GetParamValue<int>(1); }
				}
		
				public override IEnumerator Execute()
				{
						// Reading the funds first lets the signal report the change. For example,
						// changing 150 to 300 dispatches (player, 150, 300). The new amount is
						// read back from the model after the assignment.
						int initialFunds = playerState.funds;
                        playerState.funds = newFunds;
                        updatePlayerFundsSignal.Dispatch(playerState, initialFunds, playerState.funds);

						// Yield a bit, because the update will bring an animation for the funds
						yield return new WaitForSeconds(0.2f);
				}
		}
}
