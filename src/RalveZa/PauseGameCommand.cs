/*
 * Pauses the game in three steps: sets CoreProperties.gamePaused, stops scaled time with timeScale
 * 0, and pauses all audio through AudioListener. UnpauseGameCommand reverses each step.
 */
using strange.extensions.command.impl;
using UnityEngine;
using strange.extensions.context.api;

namespace RalveZa {
	public class PauseGameCommand : Command {
		public PauseGameCommand ()
		{
		}

		// inject the root of the context
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView {get;set;}

		public override void Execute ()
		{
			CoreProperties.gamePaused = true;
			Time.timeScale = 0;
			AudioListener.pause = true;
		}
	}
}
