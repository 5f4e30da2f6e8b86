/*
 * Shows the challenge banner through the turn-transition signal, passing the seconds, a true flag
 * and a fresh promise. It then polls the promise once per frame, so the action lasts until the
 * promise leaves Pending.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using strange.extensions.promise.impl;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "PlayChallengeBanner", "Play challenge banner", "UI", "Plays banner with the mission name.", "    Play the challenge banner for {0} seconds." ) ]
	public class PlayChallengeBannerTriggerAction : TriggerAction
	{
		public PlayChallengeBannerTriggerAction() :
			base() { }
		
		[ Inject ] public TransitionToNewTurnSignal transitionToNewTurnSignal { get; set; }
		
		[ TriggerParam ( 0, "Seconds" ) ] private float secs { get { return GetParamValue <float> ( 0 ); } }

		public override IEnumerator Execute()
		{
			Promise chalengePromise = new Promise ();
			transitionToNewTurnSignal.Dispatch ( secs, true, chalengePromise );

			// Any non-pending state ends the loop, so a failed promise also ends the wait.
			while ( chalengePromise.State == BasePromise.PromiseState.Pending )
			{
				yield return null; //this will loop until the item is done
			}
		}
	}
}
