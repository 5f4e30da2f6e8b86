/*
 * Controls the campaign map background scene: its camera shots, one-time material setup and
 * visibility changes. Awake starts on the overview shot and listens for the intro shot's animation
 * end, which blends back to the overview. The first time the scene is made visible, the camera
 * cuts to the intro without blending. Hiding builds a blur layer from the main camera on the first
 * hide, refreshes it on later ones, and then deactivates the object, whose OnDisable clears
 * isVisible.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class CampaignMapSceneView : View
	{
		public Camera mainCamera;

		public CameraShotsManager cameraShotsManager;
		public CameraShot introShot;
		public CameraShot overviewShot;
		[Range(0, 2f)]
		public float cameraShotBlendSpeed = 0.25f;
		public AnimationCurve cameraBlendCurve;

		public CampaignView campaignView;

		[Inject]
		public IUnitPrefabService unitPrefabService { get; set; }

		[Inject]
		public IShaderLibraryService shaderLib { get; set; }

		[Inject]
		public IScreenBlurService screenBlurService { get; set; }

		public IScreenBlurLayer blurLayer{private set; get;}

		private bool shadersInitialized;

		public bool isVisible{ get; private set;}

		private bool targetVisibility;

		private bool introShotPlayed;

		protected override void Awake()
		{
			base.Awake();
			cameraShotsManager.SetCurrentShot(overviewShot);
			AnimationDetectable detectable = introShot.GetComponent<AnimationDetectable>();
			detectable.animationEndedSignal.AddListener(OnIntroAnimationCompleted);
		}

		void OnIntroAnimationCompleted(AnimationDetectable anim)
		{
			CutToShot(overviewShot);
		}

		public void CutToShot(CameraShot shot, bool smoothBlend = true)
		{
			cameraShotsManager.BlendToShot(shot, cameraShotBlendSpeed, cameraBlendCurve, smoothBlend);
		}

		void OnEnable()
		{
			bool tmp = true;
			isVisible = true;
			if (!shadersInitialized)
			{
				BundledPrefabMaterialSettings bundledSettings = GetComponent<BundledPrefabMaterialSettings>();
				if (bundledSettings != null)
				{
					bundledSettings.ApplyMaterialSettings(shaderLib);
				}
				// While the debug settings menu flag is true, shadersInitialized stays false, so
				// material settings are applied again on every enable.
				bool checker = GameProperties.debugSettingsMenu == tmp;
				if(!checker)
					shadersInitialized = true;
			}
		}

		void OnDisable()
		{
			isVisible = false;
		}

		public IEnumerator SetVisibilityCoroutine(bool visible)
		{
			// Returns at once if the scene is already in the requested state; the coroutine has no
			// yield return, so it finishes in a single step.
			if(isVisible == visible)
				yield break;

			targetVisibility = visible;

			if(visible)
			{
				gameObject.SetActive(targetVisibility);

				if (!introShotPlayed)
				{
					CutToShot(introShot, false);
					introShotPlayed = true;
				}
			}
			else
			{
				if(blurLayer == null)
				{
					blurLayer = screenBlurService.BlurFromCameras(new Camera[] { mainCamera });
				}
				else
				{
					screenBlurService.RefreshBlurLayer(blurLayer);
				}

				gameObject.SetActive(targetVisibility);
			}
		}
	}
}
