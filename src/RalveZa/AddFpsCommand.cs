/*
 * Runs only when both CoreProperties.counterEnabled and CoreProperties.debug are set. It adds the
 * AFPSCounter to the scene, copies its display options from CoreProperties, and then hangs it on
 * the UI camera on the core.ui layer. It needs the camera named core.uiCamera to exist;
 * AddCoreCamerasCommand creates it under the same debug check, and StartCoreCommand dispatches
 * AddCoreCamerasSignal before AddFpsSignal.
 */
using strange.extensions.command.impl;
using CodeStage.AdvancedFPSCounter;
using UnityEngine;
using strange.extensions.context.api;

namespace RalveZa {
	public class AddFpsCommand : Command {
		public AddFpsCommand ()
		{
		}

		// inject the root of the context
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView {get;set;}

		public override void Execute ()
		{
			if (!CoreProperties.counterEnabled || !CoreProperties.debug) {
				return;
			}

			// A GUILayer lets the UI camera draw legacy GUI elements. It is added only when
			// missing, so running the command again does not stack a second one.
			if (CoreCamera.ui.gameObject.GetComponent<GUILayer>() == null) {
				CoreCamera.ui.gameObject.AddComponent<GUILayer> ();
			}

			AFPSCounter.AddToScene();

			AFPSCounter.Instance.keepAlive = true;
			AFPSCounter.Instance.OperationMode = CoreProperties.counterOperationMode;
			AFPSCounter.Instance.fpsCounter.Anchor = CoreProperties.counterFpsAnchor;
			AFPSCounter.Instance.fpsCounter.ShowAverage = CoreProperties.counterFpsShowAverage;
			AFPSCounter.Instance.fpsCounter.ShowMilliseconds =  CoreProperties.counterFpsShowAverage;
			AFPSCounter.Instance.fpsCounter.ShowMinMax = CoreProperties.counterFpsShowMinMax;
			AFPSCounter.Instance.memoryCounter.Enabled = CoreProperties.counterMemoryEnabled;
			AFPSCounter.Instance.memoryCounter.Anchor = CoreProperties.counterMemoryAnchor;
			AFPSCounter.Instance.memoryCounter.PreciseValues = CoreProperties.counterMemoryPrecise;
			AFPSCounter.Instance.memoryCounter.Allocated = CoreProperties.counterMemoryAllocated;
			AFPSCounter.Instance.memoryCounter.MonoUsage = CoreProperties.counterMemoryMono;
			AFPSCounter.Instance.memoryCounter.TotalReserved = CoreProperties.counterMemoryTotal;
			AFPSCounter.Instance.deviceInfoCounter.Enabled = CoreProperties.counterDeviceEnabled;
			AFPSCounter.Instance.deviceInfoCounter.Anchor = CoreProperties.counterDeviceAnchor;
			AFPSCounter.Instance.deviceInfoCounter.CpuModel = CoreProperties.counterDeviceCpu;
			AFPSCounter.Instance.deviceInfoCounter.GpuModel = CoreProperties.counterDeviceGpu;
			AFPSCounter.Instance.deviceInfoCounter.RamSize = CoreProperties.counterDeviceRam;
			AFPSCounter.Instance.deviceInfoCounter.ScreenData = CoreProperties.counterDeviceScreen;

			// The layer is set recursively so that every child of the counter matches the UI
			// camera's culling mask, which contains only core.ui.
			GameObjectUtil.SetLayerRecursive (AFPSCounter.Instance.gameObject, "core.ui");
			// CoreCamera.ui looks the camera up by name the first time it is used, so
			// core.uiCamera must already exist at this point.
			AFPSCounter.Instance.gameObject.transform.parent = CoreCamera.ui.transform;
		}
    }
}
