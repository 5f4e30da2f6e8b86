/*
 * A strange command that runs only when CoreProperties.debug is set. It creates an orthographic
 * camera that renders just the core.ui layer, above lower-depth cameras, and parents it under the
 * context view.
 */
using strange.extensions.command.impl;
using UnityEngine;
using strange.extensions.context.api;
using CodeStage.AdvancedFPSCounter;

namespace RalveZa {
	public class AddCoreCamerasCommand : Command {
		public AddCoreCamerasCommand ()
		{
		}

		// inject the root of the context
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView {get;set;}

		public override void Execute ()
		{
			if (!CoreProperties.debug)
				return;
			
			AddCoreUiCamera ();
		}

		void AddCoreUiCamera () {
			// CoreCamera.uiCamera finds this object by the name core.uiCamera, so the two names
			// must stay equal.
			GameObject uiCameraObject = new GameObject("core.uiCamera");
			Camera uiCamera = uiCameraObject.AddComponent<Camera>();
			uiCamera.orthographic = true;
			uiCamera.depth = 100;
			// Clearing only depth lets this camera draw over whatever lower-depth cameras have
			// already rendered.
			uiCamera.clearFlags = CameraClearFlags.Depth;
			uiCamera.cullingMask = 1 << LayerMask.NameToLayer("core.ui");
			uiCameraObject.transform.parent = contextView.transform;
		}
	}
}
