using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa {

/*
 * Renders the game's cameras into a render texture upon request, and then blurs
 * it using a custom blurring shader. Returns a blur layer holding the render texure (it is up to the requestor to release the
 * layer once they are finished using it).
 */
public class ScreenBlurService : MonoBehaviour, IScreenBlurService
{
	public Shader blurShader;

	[Range(0, 128)]
	public int blurSize = 32;
	private Material blurMaterial;

	[Range(0.001f, 0.2f)]
	public float delayBetweenTaps = 0.01f;

	[Range(1, 16)]
	public int blurPixelOffset = 1;

	[Range(0f, 0.5f)]
	public float downsizePercentageBase = 0.25f;

	List<ScreenBlurLayer> blurLayers;

	void Awake() {
		// Created once per service and reused by every layer's blur passes, so _PixelOffset set by
		// one layer's coroutine is shared with any layer blurring at the same time.
		blurMaterial = new Material(blurShader);
		blurLayers = new List<ScreenBlurLayer>();
	}

	// returns a blur texture from the cameras passed in.
	// cameras HAVE to make sense: think of them as what's visible from the background, to the foreground.
	// you could also set this object to be in a layer that won't be seen by your cameras layers, and then just feed it the main camera
	public IScreenBlurLayer BlurFromCameras(params Camera[] sourceCameras)
	{
		ScreenBlurLayer newLayer = new ScreenBlurLayer();
		// The height is the number of layers already held, so the first layer is 0 and each later
		// one sits one higher.
		newLayer.layerHeight = blurLayers.Count();

		newLayer.blurCoroutine = StartCoroutine(ProcessLayerEachFrame(newLayer, sourceCameras));
		blurLayers.Add(newLayer);

		return newLayer;
	}

	public IScreenBlurLayer BlurCurrentlyVisible()
	{
		ScreenBlurLayer newLayer = new ScreenBlurLayer();
		newLayer.layerHeight = blurLayers.Count();

		newLayer.blurCoroutine = StartCoroutine(ProcessLayerEachFrame(newLayer));
		blurLayers.Add(newLayer);

		return newLayer;
	}

	public void RefreshBlurLayer(IScreenBlurLayer iScreenBlurLayer)
	{
		if(iScreenBlurLayer == null)
			return;

		// The running coroutine is stopped before a new one starts, so two coroutines never blit
		// into the same texture at once.
		StopBlurringLayer(iScreenBlurLayer);

		ScreenBlurLayer layer = (ScreenBlurLayer)iScreenBlurLayer;
		// The cameras saved on the first run are reused, so a layer made by BlurCurrentlyVisible
		// keeps the camera list it found then.
		layer.blurCoroutine = StartCoroutine(ProcessLayerEachFrame(layer, layer.sourceCameras));
	}

	public void StopBlurringLayer(IScreenBlurLayer iScreenBlurLayer)
	{
		if(iScreenBlurLayer == null)
			return;

		ScreenBlurLayer layer = (ScreenBlurLayer)iScreenBlurLayer;
		if(layer.blurCoroutine != null)
			StopCoroutine(layer.blurCoroutine);

		layer.isCurrentlyBlurring = false;
	}

	public void ReleaseLayer(IScreenBlurLayer iScreenBlurLayer)
	{
		// A null layer throws here, whereas Refresh and Stop just return on null.
		if(iScreenBlurLayer == null)
			throw new ArgumentException("The given blur layer cannot be null");

		if(blurLayers.Count == 0) {
			Logger.Error("There are no blur layers to release!");
			return;
		}

		ScreenBlurLayer foundLayer = (ScreenBlurLayer)iScreenBlurLayer;
		// The texture is released even if this layer was not in the list.
		blurLayers.Remove(foundLayer);
		ReleaseLayerInternal(foundLayer);
	}

	public void ReleaseAllLayers()
	{
		foreach(ScreenBlurLayer blurLayer in blurLayers) {
			ReleaseLayerInternal(blurLayer);
		}

		blurLayers.Clear();
	}

	private IEnumerator ProcessLayerEachFrame(ScreenBlurLayer blurLayer, params Camera[] sourceCameras)
	{
		blurLayer.isCurrentlyBlurring = true;

		Camera uiCamera = UISceneRoot.instance.uiCamera.GetComponent<Camera>();

		// The editor is always treated as non-retina, and any device reporting a dpi between 0 and
		// 100 is too. A dpi of 0 means unknown and keeps the retina guess.
		bool isRetinaResolution = !Application.isEditor;
		// Kludge: nexus 6 has no dpi and isn't retina but is stupidly crowded. weird android hardware
		if(Screen.dpi != 0 && Screen.dpi < 100) {
			isRetinaResolution = false;
		}

		// Retina halves the downsize. With the default of 0.25, a 2048-pixel-wide UI camera gives
		// 256 pixels on retina and 512 otherwise.
		float downsizePercentage = isRetinaResolution ? downsizePercentageBase / 2 : downsizePercentageBase;

		int width = Mathf.RoundToInt(uiCamera.pixelWidth * downsizePercentage);
		int height = Mathf.RoundToInt(uiCamera.pixelHeight * downsizePercentage);

		// The texture is only made on the first run, so a refresh after a screen resize keeps the
		// old size.
		if(blurLayer.resultTexture == null) {
			blurLayer.resultTexture = new RenderTexture(width, height, 16);
			blurLayer.resultTexture.wrapMode = TextureWrapMode.Clamp;
		}

		if(sourceCameras.Length == 0) {
			//by default, render from all active cameras
			List<Camera> cams = FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
			// Cameras are rendered from the lowest depth to the highest, so the foreground draws
			// over the background.
			cams.Sort((c1, c2) => (c1.depth.CompareTo (c2.depth)));
			sourceCameras = cams.ToArray();
		}

		blurLayer.sourceCameras = sourceCameras;
		foreach(Camera camera in sourceCameras) {
			RenderTexture oldRT = camera.targetTexture;

			camera.targetTexture = blurLayer.resultTexture;
			camera.ResetAspect();
			camera.Render();

			// Each camera gets its own target back and its aspect is reset again, so it keeps
			// rendering normally after this pass.
			camera.targetTexture = oldRT;
			camera.ResetAspect();
		}

		//blur passes.
		blurMaterial.SetVector("_PixelOffset", new Vector2(1.0f / blurLayer.resultTexture.width, 1.0f / blurLayer.resultTexture.height) * blurPixelOffset);
		int numBlursDone = 0;
		// Each loop does two blits, so blurSize 32 gives 16 loops. An odd size rounds up, for
		// example 5 gives 3 loops, and 0 leaves the capture unblurred.
		while(numBlursDone < blurSize) {
			var tempBlurRT = RenderTexture.GetTemporary(blurLayer.resultTexture.width, blurLayer.resultTexture.height, 0);
			tempBlurRT.wrapMode = blurLayer.resultTexture.wrapMode;
			//horizontal bur
			Graphics.Blit(blurLayer.resultTexture, tempBlurRT, blurMaterial);
			// Discarding first tells the GPU that the old contents need not be kept before the
			// texture is overwritten.
			blurLayer.resultTexture.DiscardContents();
			//vertical blur
			Graphics.Blit(tempBlurRT, blurLayer.resultTexture, blurMaterial);

			//cleanup
			RenderTexture.ReleaseTemporary(tempBlurRT);
			numBlursDone += 2; //for every pass of the blur shader, we have one horizontal and vertical bur, so 2x

			// Passes are spread over several frames, so the texture shows a partly blurred image
			// until isCurrentlyBlurring turns false.
			yield return new WaitForSeconds(delayBetweenTaps);
		}

		blurLayer.isCurrentlyBlurring = false;
	}

	private void ReleaseLayerInternal(ScreenBlurLayer blurLayer)
	{
		// A layer that was already released has a null texture and would throw here, so each layer
		// must be released only once.
		blurLayer.resultTexture.Release();
		Destroy(blurLayer.resultTexture);
		blurLayer.resultTexture = null;

		if(blurLayer.blurCoroutine != null)
			StopCoroutine(blurLayer.blurCoroutine);

		blurLayer.isReleased = true;
	}

	public class ScreenBlurLayer : IScreenBlurLayer
	{
		#region IScreenBlurLayer implementation

		public RenderTexture resultTexture
		{
			get;
			set;
		}

		public Camera[] sourceCameras
		{
			get;
			set;
		}

		public bool isReleased
		{
			get;
			set;
		}

		public bool isCurrentlyBlurring
		{
			get;
			set;
		}

		public Coroutine blurCoroutine
		{
			get;
			set;
		}

		public int layerHeight
		{
			get;
			set;
		}

		#endregion
	}
}
}
