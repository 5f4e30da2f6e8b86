/*
 * Execute is empty, so running this command changes nothing; the context and its root object are
 * only injected.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;

namespace RalveZa
{
	public class StartUISceneCommand : Command
	{
		public StartUISceneCommand()
		{
			
		}

		[Inject(ContextKeys.CONTEXT)]
		public IContext context { get; set; }

		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }

		public override void Execute()
		{
		}
	}
}
