/*
 * Plays the local player's turn-started unit effect by dispatching its signal with the allUnits
 * flag from parameter 0. The action does not wait for the effect and ends in the same step it
 * starts.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "PlayLocalPlayerTurnStartedUnitEffect", "Play local player turn started unit effect", "Unit", "Play local player turn started unit effect.", "    Play local player turn started unit effect on ({0})." ) ]
	public class PlayLocalPlayerTurnStartedUnitEffectTriggerAction : TriggerAction
	{
		public PlayLocalPlayerTurnStartedUnitEffectTriggerAction() :
			base() { }
		
		[ Inject ] public PlayLocalPlayerTurnStartedUnitEffectSignal playLocalPlayerTurnStartedUnitEffectSignal { get; set; }
		
		[ TriggerParam ( 0, "allUnits" ) ] private bool allUnits { get { return GetParamValue <bool> ( 0 ); } }

		public override IEnumerator Execute()
		{
			playLocalPlayerTurnStartedUnitEffectSignal.Dispatch ( allUnits );
			yield break;
		}
	}
}
