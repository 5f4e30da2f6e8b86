/*
 * Camera image effect that combines bloom and depth of field in three shader passes. OnEnable
 * creates the material and three render targets sized from the screen. OnPreRender publishes the
 * aperture and focus distance as global shader values. OnRenderImage blurs the frame down twice
 * with pass 0, builds a half-size composite from both blurred textures and the bloom settings with
 * pass 1, then blends that composite over the source into the destination with pass 2. OnDisable
 * destroys the material and releases the targets.
 */
using UnityEngine;

namespace RalveZa
{
	/*
		This script adds Bloom and Depth of Field effect.
	*/
	public class PostEffectBloomDOF : MonoBehaviour
	{
		public MatchCameraView cameraView;
		public bool useCameraAperture = true;

		[Range(0.4f,8.0f)]
		public float dofAperture = 1.0f;
		[Range(0f, 8f)]
		public float bloomStrength = 0.45f;
		[Range(0f, 8f)]
		public float bloomCutoff = 0.4f;
		
		public bool downsampleSquared = true;
		
		public Shader effectShader;
		public Transform focusTransform;
		
		RenderTexture blurTexHalfSize;
		RenderTexture blurTexQuarterSize;
		RenderTexture compositTexHalfSize;
		
		Material effectMaterial;
		
		void OnEnable()
		{
			if (!SystemInfo.supportsImageEffects)
			{
				enabled = false;
				return;
			}
			
			if (effectMaterial == null) {
				effectMaterial = new Material(effectShader);
				effectMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			
			// Builds outside the editor always use the smaller buffers, and the editor uses them
			// only when the screen reports more than 72 dpi; a dpi of 0 means unknown.
			bool mobileSize = !Application.isEditor;
			
			// If dpi is high enough, set to a lower buffer size:
			if (Screen.dpi != 0 && Screen.dpi > 72)
			{
				mobileSize = true;
			}
			
			// For 1920x1080, the large sizes are 1440x810 (half) and 960x540 (quarter), and the
			// small ones are 480x270 and 240x135.
			float halfScale = mobileSize ? 0.25f : 0.75f;
			float quarterScale = mobileSize ? 0.125f : 0.5f;
			int width = Screen.width;
			int height = Screen.height;
			
			InitBlurTex ((float)width * halfScale, (float)height * halfScale, out blurTexHalfSize);
			InitBlurTex ((float)width * quarterScale, (float)height * quarterScale, out blurTexQuarterSize);
			InitBlurTex ((float)width * halfScale, (float)height * halfScale, out compositTexHalfSize);
		}
		
		void InitBlurTex(float width, float height, out RenderTexture rt)
		{
			int w = Mathf.RoundToInt(width);
			int h = Mathf.RoundToInt (height);
			rt = new RenderTexture(w, h, 0, RenderTextureFormat.Default);
			rt.filterMode = FilterMode.Bilinear;
			rt.autoGenerateMips = false;
			rt.isPowerOfTwo = downsampleSquared;
			rt.wrapMode = TextureWrapMode.Clamp;
			rt.Create();
		}
		
		void OnDisable()
		{
			if (effectMaterial != null) {
				DestroyImmediate (effectMaterial);
			}
			
			ClearRT (blurTexHalfSize);
			ClearRT (blurTexQuarterSize);
			ClearRT (compositTexHalfSize);
		}
		
		void ClearRT(RenderTexture rt)
		{
			if (rt == null) {
				return;
			}
			
			rt.Release ();
			rt = null;
		}

		void OnPreRender ()
		{
			if (useCameraAperture && cameraView != null)
				dofAperture = cameraView.cameraState.aperture;
			Shader.SetGlobalFloat ("_DOFApeture", dofAperture);
			// The focus depth is the world-space distance from this camera to focusTransform, so
			// focusTransform must be assigned.
			float distance = Vector3.Distance (transform.position, focusTransform.position);
			Shader.SetGlobalFloat ("_DepthFar", distance);
		}
		
		// Called by camera to apply image effect
		void OnRenderImage (RenderTexture sourceTexture, RenderTexture destTexture)
		{
			// Discarding tells the GPU that the old contents need not be preserved before the
			// target is overwritten.
			blurTexHalfSize.DiscardContents ();
			Graphics.Blit (sourceTexture, blurTexHalfSize, effectMaterial, 0);
			blurTexQuarterSize.DiscardContents ();
			Graphics.Blit (blurTexHalfSize, blurTexQuarterSize, effectMaterial, 0);
			compositTexHalfSize.DiscardContents ();
			effectMaterial.SetTexture ("_BlurTexHalfSize", blurTexHalfSize);
			effectMaterial.SetTexture ("_BlurTexQuarterSize", blurTexQuarterSize);
			effectMaterial.SetFloat ("_BloomCutoff", bloomCutoff);
			effectMaterial.SetFloat ("_BloomStrength", bloomStrength);
			// The source is null because pass 1 reads only the textures and values set just above.
			Graphics.Blit (null, compositTexHalfSize, effectMaterial, 1);
			effectMaterial.SetTexture ("_DofBloomTex", compositTexHalfSize);
			Graphics.Blit (sourceTexture, destTexture, effectMaterial, 2);
		}
	}
}
