/*
 * Applies and saves the player's graphics options: fast animation, simple graphics, battery save,
 * low resolution, bloom and a frame-rate cap. It does this by changing scene components, Unity
 * quality and shader state, the target frame rate and the screen resolution. Each Set method
 * changes the live state first and writes its PlayerPrefs flag only when saveSetting is true, so
 * ApplyCurrentlySavedSettings can replay stored flags without rewriting them.
 * InitQualitySettingsBasedOnDevice seeds the defaults once, and SetOptionsForUnit applies the
 * options that are on to one newly spawned object. Every SetLowRes call scales from the screen
 * size captured at construction.
 */
using UnityEngine;

namespace RalveZa {
	public class GraphicsOptionsService : IGraphicsOptionsService {
		[Inject]
		public IAtlasReplacementService atlasReplacementService { get; set; }

		[Inject]
		public GraphicsOptionsColorCorrectionActiveSignal graphicsSettingsColorCorrectionActiveSignal { get; set; }

		[Inject]
		public GraphicsOptionsBloomActiveSignal graphicsOptionsBloomActiveSignal { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		/// <summary>
		/// Screen size at construction. SetLowRes always scales from these rather than from the
		/// current size, so toggling low resolution repeatedly never halves it twice.
		/// </summary>
		private int originalScreenWidth;
		private int originalScreenHeight;

		[PostConstruct]
		public void PostConstruct(){
			originalScreenWidth = Screen.width;
			originalScreenHeight = Screen.height;
		}

        public void InitQualitySettingsBasedOnDevice()
        {
            // The QUALITY_SETTINGS_INITIALIZED flag written below makes this run once, so later
            // calls keep the choices the player has made since.
            if (!PlayerPrefsInt.IsSetAndActive(PlayerPrefsInt.QUALITY_SETTINGS_INITIALIZED.key))
			{
				// Devices without HD atlases start with simple graphics and battery save on; bloom
				// always starts off.
				var hasHDAtlases = atlasReplacementService.isUsingHDAtlases;
				PlayerPrefs.SetInt(PlayerPrefsInt.GFX_SIMPLE.key, hasHDAtlases ? 0 : 1); 
				PlayerPrefs.SetInt(PlayerPrefsInt.GFX_BATTERY_SAVE.key, hasHDAtlases ? 0 : 1); 
				PlayerPrefs.SetInt(PlayerPrefsInt.GFX_BLOOM.key, 0); 
				PlayerPrefs.SetInt(PlayerPrefsInt.QUALITY_SETTINGS_INITIALIZED.key, 1); 
			}
        }

		public bool IsGraphicsOptionActive(string key)
		{
			return PlayerPrefsInt.IsSetAndActive(key);
		}

		public void ApplyCurrentlySavedSettings(){
			SetFastAnim (PlayerPrefsInt.IsSetAndActive (PlayerPrefsInt.ANIM_FASTANIM.key));
			SetSimpleGraphics (PlayerPrefsInt.IsSetAndActive (PlayerPrefsInt.GFX_SIMPLE.key));
			SetBatterySave (PlayerPrefsInt.IsSetAndActive (PlayerPrefsInt.GFX_BATTERY_SAVE.key));
			SetLowRes (PlayerPrefsInt.IsSetAndActive (PlayerPrefsInt.GFX_LOW_RES.key));
			SetBloom (PlayerPrefsInt.IsSetAndActive (PlayerPrefsInt.GFX_BLOOM.key));
            // Max FPS is applied only when a value is stored. SetMaxFPS writes the value back and
            // re-runs SetBatterySave, so the battery-save state decides the final frame rate.
            if (PlayerPrefsKey<int>.hasKey(PlayerPrefsInt.GFX_MAX_FPS.key))
            {
                SetMaxFPS(PlayerPrefsInt.GFX_MAX_FPS.GetValue());
            }
		}
		/// <summary>
		/// Resets the live effects of four options only. saveSetting stays false, so PlayerPrefs
		/// keep their values, and bloom and max FPS are left as they are.
		/// </summary>
		public void ResetAllSettings(){
			SetFastAnim (false);
			SetSimpleGraphics (false);
			SetBatterySave (false);
			SetLowRes (false);
		}

		public void SetFastAnim(bool active, bool saveSetting = false, GameObject root = null){
			// The 3x speed applies both to unit movement and to every Animator under each view.
			var speed = 1f;
			if (active) {
				speed = 3f;
			}

			UnitMovementView[] views;
			// With a root, only that object and its ancestors are searched; otherwise
			// FindObjectsOfType covers the active objects in loaded scenes.
			if (root != null) {
				views = root.GetComponentsInParent <UnitMovementView> ();
			} else {
				views = Object.FindObjectsOfType (typeof(UnitMovementView)) as UnitMovementView[];
			}

			foreach (var view in views) {
				view.movementSpeedMultiplier = speed;
				var animators = view.GetComponentsInChildren<Animator>();
				foreach (var animator in animators)
				{
					animator.speed = speed;
				}
			}

			if (saveSetting) {
				if (active) {
					PlayerPrefs.SetInt(PlayerPrefsInt.ANIM_FASTANIM.key, 1);
				} else {
					PlayerPrefs.SetInt(PlayerPrefsInt.ANIM_FASTANIM.key, 0);
				}
			}
		}



		public void SetSimpleGraphics(bool active, bool saveSetting = false, GameObject root = null){
			//Move to lowend shader - uses basic shaders with less calculation
			//Disable animators - stops unneccessary movements

			UnitMovementView[] views; 
			UnitFreezeWhenIdle[] idleViews;
			UnitView[] unitViews;
			BuildingView[] buildingViews;
			if (root != null) {
				views = root.GetComponentsInParent<UnitMovementView> ();
				idleViews = root.GetComponentsInChildren<UnitFreezeWhenIdle> ();
				unitViews = root.GetComponentsInParent<UnitView>();
				buildingViews = root.GetComponentsInParent<BuildingView>();
			} else {
				// FindObjectsOfTypeAll also returns inactive objects, so views that are not yet
				// enabled are switched too.
				views = Resources.FindObjectsOfTypeAll (typeof(UnitMovementView)) as UnitMovementView[];
				idleViews = Resources.FindObjectsOfTypeAll (typeof(UnitFreezeWhenIdle)) as UnitFreezeWhenIdle[];
				unitViews = Resources.FindObjectsOfTypeAll (typeof(UnitView)) as UnitView[];
				buildingViews = Resources.FindObjectsOfTypeAll (typeof(BuildingView)) as BuildingView[];
			}

			foreach (var view in views) {
				view.SetIdleEffectUsed (!active);
			}

			// Idle freezing and shadow hiding happen only while a match is current; outside a
			// match only the idle effects above change.
			if (currentMatchService.currentMatch != null) {
				foreach (var view in idleViews) {
					// Turning simple graphics on enables idle freezing and hides shadow meshes;
					// turning it off reverses both.
					view.enabled = active;
				}

				foreach(var view in unitViews) {
					if (view.prefabSettings != null) {
						foreach (var render in view.prefabSettings.visualSettings.shadowMeshRenderers) {
							render.gameObject.SetActive (!active);
						}
					}
				}
				foreach(var view in buildingViews) {
					if (view.prefabSettings != null) {
						foreach (var render in view.prefabSettings.visualSettings.shadowMeshRenderers) {
							render.gameObject.SetActive (!active);
						}
					}
				}
			}
			// Calls for a single object, as from SetOptionsForUnit, stop here, so spawning a unit
			// never changes the quality level, the LOW_END keyword or the saved flag.
			if (root != null)
				return;

			var arr = Resources.FindObjectsOfTypeAll (typeof(HideBasedOnQualitySetting)) as HideBasedOnQualitySetting[];
			foreach (var obj in arr) {
				obj.gameObject.SetActive (!active);
			}

			// Quality levels are looked up by name on each call, so their order in QualitySettings
			// does not matter.
			var lowEndQuality = System.Array.IndexOf(QualitySettings.names, "Low");
			var normalQuality = System.Array.IndexOf(QualitySettings.names, "Normal");
			
			if (active) {
				QualitySettings.SetQualityLevel(lowEndQuality, true);
				Shader.EnableKeyword("LOW_END");
			} else {
				QualitySettings.SetQualityLevel(normalQuality, true);
				Shader.DisableKeyword("LOW_END");
			}

			if (saveSetting) {
				if (active) {
					PlayerPrefs.SetInt(PlayerPrefsInt.GFX_SIMPLE.key, 1);
				} else {
					PlayerPrefs.SetInt(PlayerPrefsInt.GFX_SIMPLE.key, 0);
				}
			}
		}

		public void SetBatterySave(bool active, bool saveSetting = false){
            // Example: with battery save off and GFX_MAX_FPS stored as 30, the target is 30. With
            // no stored cap, GameProperties.frameRate is used. With battery save on, the cap is
            // ignored.
            if (active)
            {
                Application.targetFrameRate = GameProperties.batterySaveFrameRate;
            } else
            {
                if (PlayerPrefsKey<int>.hasKey(PlayerPrefsInt.GFX_MAX_FPS.key))
                {
                    Application.targetFrameRate = PlayerPrefsInt.GFX_MAX_FPS.GetValue();
                }
                else
                {
                    Application.targetFrameRate = GameProperties.frameRate;
                }
            }
			
			Logger.Log("Setting target framerate: " + Application.targetFrameRate, GameLoggerLevel.LOADING);
			if (saveSetting) {
				if (active) {
					PlayerPrefs.SetInt(PlayerPrefsInt.GFX_BATTERY_SAVE.key, 1);
				} else {
					PlayerPrefs.SetInt(PlayerPrefsInt.GFX_BATTERY_SAVE.key, 0);
				}
			}
		}

		public void SetLowRes(bool active, bool saveSetting = false){
			if (active) {
				// Integer halving: 1920x1080 captured at construction becomes 960x540, always
				// fullscreen.
				Screen.SetResolution ((int)(originalScreenWidth / 2), (int)(originalScreenHeight / 2), true);
			} else{
				Screen.SetResolution (originalScreenWidth, originalScreenHeight, true);
			}
			if (saveSetting) {
				if (active) {
					PlayerPrefs.SetInt(PlayerPrefsInt.GFX_LOW_RES.key, 1);
				} else {
					PlayerPrefs.SetInt(PlayerPrefsInt.GFX_LOW_RES.key, 0);
				}
			}
		}

		/// <summary>
		/// Only the options that are on are applied, and options that are off leave the object as
		/// created. Passing the unit as root limits the change to it, and SetSimpleGraphics returns
		/// before touching global settings.
		/// </summary>
		public void SetOptionsForUnit(GameObject unit) {
			if(PlayerPrefsInt.IsSetAndActive(PlayerPrefsInt.ANIM_FASTANIM.key)) {
				SetFastAnim(true, false, unit);
			}
			if(PlayerPrefsInt.IsSetAndActive(PlayerPrefsInt.GFX_SIMPLE.key)) {
				SetSimpleGraphics(true, false, unit);
			}
		}

        public void SetBloom(bool active, bool saveSetting = false)
        {
            // Listeners get the new state before the global shader multiplier changes to 4 with
            // bloom or 1 without.
            graphicsOptionsBloomActiveSignal.Dispatch(active);

            Shader.SetGlobalFloat("_GlowBloomMultiplier", active ? 4f : 1f);

            if (saveSetting)
            {
                if (active)
                {
                    PlayerPrefs.SetInt(PlayerPrefsInt.GFX_BLOOM.key, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(PlayerPrefsInt.GFX_BLOOM.key, 0);
                }
            }
        }

        public void SetMaxFPS(int value)
        {
            // The value is stored every time, even when called from ApplyCurrentlySavedSettings
            // with the value it has just read.
            PlayerPrefs.SetInt(PlayerPrefsInt.GFX_MAX_FPS.key, value);
            //Only matters if battery save is NOT on
            SetBatterySave(PlayerPrefsInt.IsSetAndActive(PlayerPrefsInt.GFX_BATTERY_SAVE.key));
        }
    }
}
