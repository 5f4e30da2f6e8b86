/*
 * Controls the home scene's camera, bloom and visibility. Showing the scene activates it and, on
 * the first show, cuts to the intro camera shot. Hiding it blurs the main camera's output through
 * a blur layer that is created once and refreshed after that, then deactivates the object.
 * OnEnable applies the bundled material settings and reads the bloom option, and a signal
 * subscribed in Awake and dropped in OnDestroy keeps camera HDR and the bloom effect in step with
 * later option changes.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace RalveZa
{
	public class HomeSceneView : View
	{
		public Camera mainCamera;
		public CameraShotsManager cameraShotsManager;
		public CameraShot introShot;
		public CameraShot overviewShot;
		[Range(0, 2)]
		public float cameraShotBlendSpeed = 0.25f;
		public AnimationCurve cameraBlendCurve;
		public BloomOptimized bloom;
		public CampaignView campaignView;

		[Header("BG Image")]
		public MeshRenderer bgRenderer;
		public string imageId;

		[Inject]
		public IUnitPrefabService unitPrefabService { get; set; }
		[Inject]
		public IShaderLibraryService shaderLib { get; set; }
		[Inject]
		public IScreenBlurService screenBlurService { get; set; }
		[Inject]
		public IGraphicsOptionsService graphicsOptionsService { get; set; }
		[Inject]
		public GraphicsOptionsBloomActiveSignal graphicsOptionsBloomActiveSignal { get; set; }
		[Inject]
		public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }

		public IScreenBlurLayer blurLayer { get; private set; }

		/// <summary>
		/// Set once the material settings have been applied, so later enables skip that step; when
		/// the debug settings menu is on it stays false and the settings are applied again on every
		/// enable.
		/// </summary>
		private bool shadersInitialized = false;
		private bool targetVisibility = false;
		/// <summary>
		/// Shared by the visibility code and the intro-completion handler so that the intro shot is
		/// cut to only while it has not yet played.
		/// </summary>
		private bool introShotPlayed = false;

		/// <summary>
		/// Follows OnEnable and OnDisable, and lets SetVisibilityCoroutine return early when the
		/// requested state already holds.
		/// </summary>
		public bool isVisible { get; private set; }

		protected override void Awake()
		{
			base.Awake();

			// Because the listener is added in Awake, bloom changes are still applied while the
			// scene is disabled.
			graphicsOptionsBloomActiveSignal.AddListener(SetBloomActive);
		}

		protected override void OnDestroy()
		{
			graphicsOptionsBloomActiveSignal.RemoveListener(SetBloomActive);

			base.OnDestroy();
		}

		private void OnIntroAnimationCompleted(AnimationDetectable a)
		{
			// The intro is marked as done before blending to the overview, so later shows no
			// longer cut to the intro shot.
			introShotPlayed = true;
			CutToShot(overviewShot);
		}

		public void CutToShot(CameraShot shot, bool smoothBlend = true)
		{
			cameraShotsManager.BlendToShot(shot, cameraShotBlendSpeed, cameraBlendCurve, smoothBlend);
		}

		private void OnEnable()
		{
			isVisible = true;

			if (!shadersInitialized)
			{
				var settings = GetComponent<BundledPrefabMaterialSettings>();
				if (settings != null)
				{
					settings.ApplyMaterialSettings(shaderLib);
				}

				bool debugShadersForced = GameProperties.debugSettingsMenu;
				if (!debugShadersForced)
					shadersInitialized = true;
			}

			bool bloomEnabled = graphicsOptionsService.IsGraphicsOptionActive(PlayerPrefsInt.GFX_BLOOM.key);
			SetBloomActive(bloomEnabled);
		}

		private void SetBloomActive(bool active)
		{
			// Camera HDR follows the bloom setting, so the two are always on or off together.
			mainCamera.hdr = active;
			bloom.enabled = active;
		}



		private IEnumerator SetBGImage()
		{
			// Waits one frame at a time until injection has supplied the texture library, then
			// loads.
			while(bundledTexturesLibrary == null)
			{
				yield return null;
			}

			// Set BG image
			if (bgRenderer != null && !string.IsNullOrEmpty(imageId))
			{
				bundledTexturesLibrary.LoadTexture(imageId, BundledTextureLibraryType.Generic, delegate( Texture2D texture ) {
					// The texture is set on the shared material, so every renderer that uses that
					// material shows the new image.
					bgRenderer.sharedMaterial.SetTexture("_MainTex", texture);
				});
			}
		}

		private IEnumerator SetIntroShot()
		{
			// Once the intro has played, the camera blends to the overview instead of showing the
			// intro again.
			if (introShotPlayed)
			{
				CutToShot(overviewShot);
			}
			else
			{
				cameraShotsManager.SetCurrentShot(introShot);

				// Set twice because it looks wrong the first time. Stupid fix, but it works.
				yield return null;
				cameraShotsManager.SetCurrentShot(introShot);
			}
		}

		private void OnDisable()
		{
			isVisible = false;
		}

		public IEnumerator SetVisibilityCoroutine(bool visible)
		{
			// When the state already matches, the coroutine ends at once, so repeated requests do
			// nothing.
			if (isVisible == visible) yield break;
			targetVisibility = visible;

			if (visible)
			{
				gameObject.SetActive(targetVisibility);
				if (!introShotPlayed)
				{
					// The first appearance passes smoothBlend as false, unlike the default blended
					// cuts.
					CutToShot(introShot, false);
					introShotPlayed = true;
				}

				yield break;
			}

			// Blur out the screen
			if (blurLayer == null)
			{
				// The blur layer is created on the first hide and stored in blurLayer; later hides
				// only refresh it, so one layer is reused.
				blurLayer = screenBlurService.BlurFromCameras(new Camera[] { mainCamera });
			}
			else
			{
				screenBlurService.RefreshBlurLayer(blurLayer);
			}

			// The object is deactivated only after the blur layer has been created or refreshed.
			gameObject.SetActive(targetVisibility);
		}
	}
}
