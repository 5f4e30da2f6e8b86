/*
 * Image effect that darkens the screen edges by passing each frame through a shader with the
 * vignette power. It also runs in edit mode, creates its material on first use, and destroys it
 * when disabled.
 */
using UnityEngine;

namespace RalveZa
{
	/*
		This script adds a Vignette effect.
	*/
	[ExecuteInEditMode]
	public class PostEffectVignette : MonoBehaviour
	{
		[Range(0f,6f)]
		public float vignettePower = 5.0f;

		public Shader shader;

		Material _material;

		Material material {
			get {
				if (_material == null) {
					_material = new Material(shader);
					_material.hideFlags = HideFlags.HideAndDontSave;
				}
				return _material;
			}
		}

		void Start()
		{
			if (!SystemInfo.supportsImageEffects)
			{
				enabled = false;
				return;
			}
		}

		void OnDisable()
		{
			if (_material)
				DestroyImmediate(_material);
		}
		
		void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
		{
			if (destTexture != null)
				destTexture.DiscardContents ();
			material.SetFloat ("_VignettePower", vignettePower);

			Graphics.Blit(sourceTexture, destTexture, material);
		}
	}
}
