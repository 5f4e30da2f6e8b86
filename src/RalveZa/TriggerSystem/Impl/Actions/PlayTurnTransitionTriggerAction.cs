/*
 * Plays the turn transition by dispatching the transition signal with the seconds parameter, a
 * false flag and a fresh promise. It then yields each frame until the promise is no longer
 * pending.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using strange.extensions.promise.impl;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "PlayTurnTransition", "Play turn transition", "UI", "Plays the turn transition.", "    Play the turn transition for {0} seconds (or {1} seconds if there is a chat message) ." ) ]
	public class PlayTurnTransitionTriggerAction : TriggerAction
	{
		public PlayTurnTransitionTriggerAction() :
			base() { }
		
		[ Inject ] public TransitionToNewTurnSignal transitionToNewTurnSignal { get; set; }
		
		[ TriggerParam ( 0, "Seconds" ) ] private float secs { get { return GetParamValue <float> ( 0 ); } }
		
		[ TriggerParam ( 1, "Chat seconds (not used)" ) ] private float chatSecs { get { return GetParamValue <float> ( 1 ); } }
		
		public override IEnumerator Execute()
		{
			Promise promise = new Promise ();
			// The false flag is what sets this apart from the challenge banner action, which sends
			// true through the same signal.
			transitionToNewTurnSignal.Dispatch ( secs, false, promise );

			while ( promise.State == BasePromise.PromiseState.Pending )
			{
				yield return null; //this will loop until the item is done
			}
		}


	}
}
