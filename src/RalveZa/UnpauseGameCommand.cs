/*
 * Resumes the game by clearing CoreProperties.gamePaused, setting timeScale to exactly 1 and
 * unpausing audio, which undoes PauseGameCommand.
 */
using strange.extensions.command.impl;
using UnityEngine;
using strange.extensions.context.api;

namespace RalveZa {
	public class UnpauseGameCommand : Command {
		public UnpauseGameCommand ()
		{
		}

		// inject the root of the context
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView {get;set;}

		public override void Execute ()
		{
			CoreProperties.gamePaused = false;
			Time.timeScale = 1;
			AudioListener.pause = false;
		}
	}
}
