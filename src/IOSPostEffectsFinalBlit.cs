/*
 * Before each render, blits the main camera's IOSPostEffects texture to the screen through
 * material pass 3, but only when that component has the effect switched on.
 */
using UnityEngine;

public class IOSPostEffectsFinalBlit : MonoBehaviour
{
	IOSPostEffects iOSPostEffects;

	public IOSPostEffectsFinalBlit()
	{
	}

	void Start()
	{
		Camera c = Camera.main;

		if (c) {
			iOSPostEffects = c.GetComponent<IOSPostEffects>();
		} else {
			// Used when Camera.main is null, meaning no camera is tagged main; the object is then
			// found by name.
			iOSPostEffects = GameObject.Find ("Main Camera").GetComponent<IOSPostEffects>();
		}
	}

	void OnPreRender()
	{
		if (iOSPostEffects.UseIOSPostEffects) {
			Graphics.Blit(iOSPostEffects.cameraRenderTexture, null as RenderTexture, iOSPostEffects.cameraBlitMat, 3);
		}
	}
}
