using strange.extensions.mediation.impl;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa
{
    /// PvP Room Scene.
    public class PvPRoomSceneView : View {
		[Inject]
		public IShaderLibraryService shaderLib { get; set; }

		[Header("Camera")]
		public CameraShotsManager cameraShotsManager;
		public CameraShot[] cameraShots;
		public FadePresentableView faderPresentable;

		public bool isVisible {get; private set;}

		private bool shadersInitialized = false;

		/// <summary>
		/// Runs on every enable, so each SetVisibility(true) restarts the camera loop from the
		/// first shot.
		/// </summary>
		private void OnEnable () {
			const bool DEBUG_MODE = true;

			isVisible = true;

			// Turn on the shaders locals and pipes
			if (!shadersInitialized) {
				BundledPrefabMaterialSettings materialSettings = GetComponent<BundledPrefabMaterialSettings>();

				// apply prefab materials
				if (materialSettings != null) {
					materialSettings.ApplyMaterialSettings(shaderLib);
				}

				// this collection needs to not be used when we're actively trying to debug rendering
				// may be other uses for for this gateway but we don't know them yet - any use of this later should not put that scenario inside this !DEBUG_MODE
				if (!(GameProperties.debugSettingsMenu == DEBUG_MODE)) {
					shadersInitialized = true;
				}
			}

			// Unity stops a behaviour's coroutines when its object is deactivated, so the loop
			// does not pile up across enables.
			StartCoroutine(ShowCameraSequence());
		}

		public void SetVisibility(bool visibility) {
			this.gameObject.SetActive(visibility);
			isVisible = visibility;
		}

		/// <summary>
		/// Endless loop over the shots: hold each shot for 5 seconds, then wait one fade duration
		/// plus 0.5 seconds. With a 1 second fade, one shot takes 5 + 1.5 = 6.5 seconds.
		/// </summary>
		IEnumerator ShowCameraSequence(){
			// With an empty cameraShots array there is nothing to show, so the sequence ends at once.
			if (cameraShots.Length == 0) {
				yield break;
			}
			while (true) {
				foreach (CameraShot shot in cameraShots){
					cameraShotsManager.SetCurrentShot(shot);

					if (faderPresentable != null) {
						faderPresentable.HideView (useAnimation: true);
					}


					yield return new WaitForSeconds (5f);

					if (faderPresentable != null) {
						faderPresentable.PresentView (useAnimation: true);
					}

					// faderPresentable is read here with the same null check used above it.
					yield return new WaitForSeconds ((faderPresentable != null ? faderPresentable.animationDuration : 0f) + 0.5f);
				}
			}
		}        
    }
}
