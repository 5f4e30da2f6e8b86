/*
 * Defines creating blur layers, either from given cameras or from whatever is currently visible.
 * Layers can then be refreshed and stopped, and released singly or all at once.
 */
using UnityEngine;

namespace RalveZa{
	public interface IScreenBlurService
	{
		IScreenBlurLayer BlurFromCameras(params Camera[] sourceCameras);

		IScreenBlurLayer BlurCurrentlyVisible();
		
		void RefreshBlurLayer (IScreenBlurLayer iScreenBlurLayer);

		void StopBlurringLayer(IScreenBlurLayer iScreenBlurLayer);

		void ReleaseLayer(IScreenBlurLayer screenBlurLayer);

		void ReleaseAllLayers();
	}
}
