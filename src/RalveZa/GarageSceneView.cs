/*
 * Runs the garage's displayed unit. It loads, scales and animates the model under
 * sensoModelLocator, switches camera shots between HQ, customize and zoom, and plays sounds and
 * particles for upgrade, purchase and equip. SetUnit cancels any load in progress and starts
 * SetUnitCoroutine. That coroutine tears down the previous instance, its tracked sounds and its
 * animation listeners before building the new one. currentUpgrade and currentSkinId persist, so
 * OnEnable can force a full rebuild when the scene is shown again. The HQ intro shot is held until
 * the intro animation ends, then blends to the HQ shot unless upgrades mode is active.
 */
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;
using UnityEngine.Rendering;
using System;

namespace RalveZa
{
    public class GarageSceneView : View, IUnitCustomizationScene
    {
        /// <summary>
        /// These are the animation-event signals on the current unit instance. They stay null until
        /// a load reaches the point where the component is added.
        /// </summary>
        private UnitAnimationEventSignals currentUnitAnimSignals;

        public GarageSceneBrickControls brickControls;

        public ParticleSystem upgradeEffectsParticles;

        [Header("Camera")]
        public Camera garageCamera;
        public CameraShotsManager cameraShotsManager;
        public AnimationDetectable cameraHqAnimDetectable;
        public CameraShot cameraHqIntroShot;
        public CameraShot cameraHqShot;
        public CameraShot cameraInteractiveShot;
        public CameraShot cameraCustomizeShot;
        public CameraShot cameraCustomizeZoomShot;
        public AnimationCurve cameraBlendCurve;

        [Range(0, 2)]
        public float cameraShotBlendSpeed = 0.25f;

        public BloomOptimized bloom;

        [Header("Senso")]
        public UnitTurntable turnTableView;
        public Transform sensoModelLocator;
        public ParticleSystem equipSparksParticleSystem;

        public RuntimeAnimatorController sensoPartAnimController;

        /// <summary>
        /// This stays false while the debug settings menu flag is on, so material settings are
        /// reapplied on every enable.
        /// </summary>
        private bool shadersInitialized = false;

        [Header("BG Image")]
        public MeshRenderer bgRenderer;

        public string imageId;

        /// <summary>
        /// Handle to the running load, kept so a newer SetUnit can stop it before starting its own.
        /// </summary>
        private Coroutine setCurrentSensoCoroutineInstance = null;

        [Inject]
        public IUnitPrefabService unitPrefabService { get; set; }

        [Inject]
        public IShaderLibraryService shaderLib { get; set; }

        [Inject]
        public IPlayerColorService playerColorService { get; set; }

        [Inject]
        public IEntityUpgradeService entityUpgradeService { get; set; }

        [Inject]
        public IUnitModelFactory unitModelFactory { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public IFxService fxService { get; set; }

        /// <summary>
        /// currentUpgrade and currentSkinId are assigned synchronously inside SetUnit, because a
        /// started coroutine runs up to its first yield. The instance and its settings are only
        /// assigned after the prefab finishes loading.
        /// </summary>
        public EntityUpgrade currentUpgrade { get; private set; }
        public string currentSkinId { get; private set; }
        public GameObject currentSensoInstance { get; private set; }
        public UnitPrefabSettings currentSensoPrefabSettings { get; private set; }

        /// <summary>
        /// These are the limits and the unit multiplier passed to GetUnitGarageScale.
        /// </summary>
        public float maxUnitHeight = 2.05f;
        public float maxUnitWidth = 2.5f;
        public float unitSizeMultiplier = 1.6f;

        public bool introCompleted { get; private set; }

        // Is this scene currently visible?
        public bool isVisible { get; private set; }

        public UnitTurntable activeTurntable { get { return turnTableView; } }

        public GarageSensoVisualsView sensoVisualsView { get; private set; }

        /// <summary>
        /// When true, the end of the intro animation does not blend the camera to the HQ shot.
        /// </summary>
        private bool inUpgradesMode;

        protected override void Awake()
        {
            base.Awake();

            cameraHqAnimDetectable.animationEndedSignal.AddListener(OnIntroAnimComplete);

            // Added to the locator rather than to the unit, so it survives unit swaps;
            // SetUnitCoroutine destroys only the unit instance.
            sensoVisualsView = sensoModelLocator.gameObject.AddComponent<GarageSensoVisualsView>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        private void OnEnable()
        {
            bool doShaderInit = true;

            isVisible = true;

            if (!shadersInitialized)
            {
                BundledPrefabMaterialSettings matSettings = GetComponent<BundledPrefabMaterialSettings>();

                if (matSettings != null)
                {
                    matSettings.ApplyMaterialSettings(shaderLib);
                }

                // doShaderInit is always true here, so this simply reads the debug settings menu
                // flag.
                bool isDebug = GameProperties.debugSettingsMenu == doShaderInit;
                if (!isDebug)
                {
                    shadersInitialized = true;
                }
            }

            UpdateUnitTeamColor();

            // This reloads the current unit from scratch with force set, which bypasses the
            // same-skin check and replays its intro or idle.
            EnsureUnitAnimates();
        }

        private List<AudioHandle> soundPlaying = new List<AudioHandle>();

        private void OnDisable()
        {
            // Handles are only forgotten here; the sounds themselves are not stopped.
            soundPlaying.Clear();

            turnTableView.ResetRotation(false);

            if(currentUnitAnimSignals != null)
            {
                currentUnitAnimSignals.onPlaySoundFX.RemoveListener(AnimEvent_PlaySoundFX);
                currentUnitAnimSignals.onDeployLandedOnGround.RemoveListener(AnimEvent_DeployLand);
            }

            isVisible = false;
        }

        public IEnumerator SetVisibilityCoroutine(bool visible)
        {
            // Deactivating the object ends the coroutine immediately, so nothing after this line
            // is needed.
            gameObject.SetActive(visible);
            yield break;
        }

        public void EnterHqMode()
        {
            inUpgradesMode = false;

            // Before the intro finishes, the camera cuts straight to the intro shot.
            // OnIntroAnimComplete blends to the HQ shot later.
            if (introCompleted)
                cameraShotsManager.BlendToShot(cameraHqShot, cameraShotBlendSpeed, cameraBlendCurve, true);
            else
                cameraShotsManager.SetCurrentShot(cameraHqIntroShot);

            turnTableView.ResetRotation(true);
        }

        public void EnterUpgradesMode()
        {
            inUpgradesMode = true;
            cameraShotsManager.BlendToShot(cameraCustomizeShot, cameraShotBlendSpeed, cameraBlendCurve, true);
        }

        public void SetUnit(string classId, string skinId, bool force = false)
        {
            // The method does nothing for a null class, an empty skin, or the skin already shown
            // unless force is set. For example, a second SetUnit("c", "s1") returns early because
            // currentSkinId is already "s1".
            if (classId == null || String.IsNullOrEmpty(skinId) || (currentSkinId == skinId && !force))
                return;

            if (setCurrentSensoCoroutineInstance != null)
                StopCoroutine(setCurrentSensoCoroutineInstance);

            EntityUpgrade levelToSet = entityUpgradeService.GetCurrentUpgradeLevelForClass(classId);

            // The rotation reset happens right away, while the unit itself appears only after the
            // prefab load finishes.
            setCurrentSensoCoroutineInstance = StartCoroutine(SetUnitCoroutine(levelToSet, skinId));
            turnTableView.ResetRotation(false);
        }

        public void SetUnit(UnitModel sensoUnit, string skinId)
        {
            // This overload never forces, so re-selecting the shown skin does nothing.
            SetUnit(sensoUnit.unitClass, skinId);
        }

        private IEnumerator SetUnitCoroutine(EntityUpgrade upgrade, string skinId)
        {
            // Destroy the current senso instance
            if (currentSensoInstance != null)
            {
                // Sounds from the outgoing unit that are still playing are stopped with a 0.5
                // argument passed to StopFX. Finished handles are just dropped.
                foreach (var audioHandle in soundPlaying)
                {
                    if (audioHandle.IsPlaying())
                    {
                        audioService.StopFX(audioHandle, 0.5f);
                    }
                }
                soundPlaying.Clear();

                // currentUnitAnimSignals may still be null if the first load was cancelled
                // before its signals component was added. Both are set by a previous run of this coroutine.
                if (currentUnitAnimSignals != null)
                {
                    currentUnitAnimSignals.onPlaySoundFX.RemoveListener(AnimEvent_PlaySoundFX);
                    currentUnitAnimSignals.onDeployLandedOnGround.RemoveListener(AnimEvent_DeployLand);
                }

                // Unity's Destroy takes effect at the end of the frame, not immediately.
                Destroy(currentSensoInstance);
            }

            currentUpgrade = upgrade;
            currentSkinId = skinId;

            // The model is chosen by the upgrade's visualId; skinId is only recorded in
            // currentSkinId.
            string skinVisualId = upgrade.visualId;

            // Preload the senso
            yield return StartCoroutine(unitPrefabService.LoadUnitPrefabCoroutine(skinVisualId));

            GameObject unitGO = unitPrefabService.CreateUnitInstance(skinVisualId, sensoModelLocator);
            // When no instance is created, the method stops here, leaving the rest of the state
            // untouched.
            if (unitGO == null)
            {
                yield break;
            }
            currentSensoInstance = unitGO;
            currentSensoPrefabSettings = currentSensoInstance.GetComponent<UnitPrefabSettings>();

            // Reset sensoModelLocator before setting prefab scale
            sensoModelLocator.localScale = Vector3.one;

            Vector3 scaleToUse = GetUnitGarageScale(currentSensoInstance, maxUnitHeight, maxUnitWidth, upgrade.type == EntityUpgradeType.Unit, unitSizeMultiplier, true);

            UnitEffectView effectView = fxService.SetupFXOnUnit(null, unitGO, null, false);
            effectView.PlayStartEffects();

            // The computed scale is applied to the locator, not to the unit instance.
            sensoModelLocator.localScale = scaleToUse;
            yield return new WaitForEndOfFrame();

            unitGO.SetActive(true);

            GameObjectUtil.SetLayerRecursive(currentSensoInstance, gameObject.layer);

            sensoVisualsView.Init(currentSensoInstance);

            // NGUI's AddMissingComponent adds the idle component only if the prefab lacks one.
            NGUITools.AddMissingComponent<UnitRunRandomIdles>(currentSensoInstance);

            currentUnitAnimSignals = currentSensoInstance.AddComponent<UnitAnimationEventSignals>();
            currentUnitAnimSignals.onPlaySoundFX.AddListener(AnimEvent_PlaySoundFX);

            // Find the animator and set it up
            Animator animator = currentSensoInstance.GetComponent<Animator>();
            // A prefab with a garage controller gets that controller, a rebind, and its intro
            // played from the start with AlwaysAnimate culling, plus the deploy-fall sound.
            // Otherwise, the prefab's own controller plays its idle state.
            if (currentSensoPrefabSettings.visualSettings.garageAnimController != null)
            {
                animator.runtimeAnimatorController = currentSensoPrefabSettings.visualSettings.garageAnimController;
                animator.Rebind();

                animator.Play("intro", 0, 0f);
                animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

                PlayDeployFall();
            }
            else
                animator.Play("idle", 0, 0f);

            // Update Extra parts for base version
            foreach (var extraPart in currentSensoPrefabSettings.visualSettings.visualParts)
            {
                Renderer renderer = extraPart.transform.GetComponent<Renderer>();
                renderer.shadowCastingMode = ShadowCastingMode.On;
                renderer.receiveShadows = true;

                extraPart.animator.runtimeAnimatorController = sensoPartAnimController;
                extraPart.animator.Rebind();
                extraPart.material.EnableKeyword("FORCE_HIGHEND");
            }

            // Hide the shadow mesh renderers placed in the prefab
            foreach (var shadowRenderer in currentSensoPrefabSettings.visualSettings.shadowMeshRenderers)
            {
                shadowRenderer.enabled = false;
            }

            // The color is applied again here, because earlier calls returned while no instance
            // existed.
            UpdateUnitTeamColor();

            // Update the owned state
            UpgradeAvailabityStatus upgradeAvailability = entityUpgradeService.GetUpgradeAvailabityStatus(upgrade);
            // Only UNAVAILABLE_LOCKED counts as not owned, and every other status shows the unit
            // as owned. force makes the parts jump straight to their state.
            bool isUnitLocked = upgradeAvailability == UpgradeAvailabityStatus.UNAVAILABLE_LOCKED;
            sensoVisualsView.SetOwned(!isUnitLocked, true);
        }

        /// <summary>
        /// Returns a uniform scale that applies the unit multiplier and then shrinks to fit height
        /// first, then width. For example, box max.y 1.5 and extents.x 1 give height 1.5 and width
        /// 2. As a unit with multiplier 1.6, that becomes height 2.4, width 3.2 and scale 1.6.
        /// Height above 2.05 applies a ratio of 0.854, giving scale 1.367 and width 2.733. Width
        /// above 2.5 applies a ratio of 0.915, giving a final scale of 1.25. Non-units never scale
        /// above 1.
        /// </summary>
        public static Vector3 GetUnitGarageScale(GameObject unitInstance, float maxUnitHeight, float maxUnitWidth, bool isUnit, float sizeMultForUnits, bool useGlobalScale = false)
        {
            const float WIDTH_SIZE_METER_RATIO = 2f;

            UnitPrefabSettings unitPrefabSettings = unitInstance.GetComponent<UnitPrefabSettings>();
            Vector3 scaleToUse = Vector3.one;

            float height = unitPrefabSettings.visualSettings.boundingBox.max.y;
            float width = unitPrefabSettings.visualSettings.boundingBox.extents.x * WIDTH_SIZE_METER_RATIO;

            if (useGlobalScale)
            {
                // In the global case, height is the world-space y of the box top, so it includes
                // the parent chain's position as well as its scale. Width uses only the parent's
                // lossyScale.x.
                height = unitInstance.transform.TransformPoint(new Vector3(0, unitPrefabSettings.visualSettings.boundingBox.max.y, 0)).y;
                width = unitPrefabSettings.visualSettings.boundingBox.extents.x * WIDTH_SIZE_METER_RATIO * unitInstance.transform.parent.lossyScale.x;
            }

            if (isUnit)
            {
                scaleToUse *= sizeMultForUnits;
                height *= sizeMultForUnits;
                width *= sizeMultForUnits;
            }

            if (height > maxUnitHeight)
            {
                float heightRatio = maxUnitHeight / height;
                scaleToUse *= heightRatio;
                // Width is rescaled by the height ratio so the width check sees the size after the
                // height fit.
                width *= heightRatio;
            }

            if (width > maxUnitWidth)
            {
                float widthRatio = maxUnitWidth / width;
                scaleToUse *= widthRatio;
            }

            return scaleToUse;
        }

        public void UpdateUnitTeamColor()
        {
            if (currentSensoInstance != null)
            {
                // The neutral color is always used, whatever triggered the update.
                playerColorService.SetViewColor(currentSensoInstance, playerColorService.neutralColor);
            }
        }

        private void EnsureUnitAnimates()
        {
            // With no unit loaded yet, enabling the scene loads nothing.
            if (currentUpgrade != null)
                SetUnit(currentUpgrade.classId, currentUpgrade.skinId, true);
        }

        private void OnIntroAnimComplete(AnimationDetectable ad)
        {
            introCompleted = true;
            if(!inUpgradesMode)
                cameraShotsManager.BlendToShot(cameraHqShot, cameraShotBlendSpeed, cameraBlendCurve, true);
        }

        private void AnimEvent_PlaySoundFX(string resourcePath)
        {
            AudioHandle handle = audioService.PlayFX_Depricated(resourcePath);
            if(handle != null)
            {
                soundPlaying.Add(handle);
            }
        }

        private void AnimEvent_DeployLand()
        {
            // The audio key is "unit_" + visualId + "_deploy_landed". The same pattern with
            // "_deploy_fall" is used below.
            string prefix = "unit_" + currentUpgrade.visualId + "_";
            AudioInfoVO audioInfo = audioService.GetAudioInfo(prefix + "deploy_landed");

            AudioHandle handle = audioService.PlayFX(audioInfo);
            if (handle != null)
            {
                soundPlaying.Add(handle);
            }
        }

        private void PlayDeployFall()
        {
            string prefix = "unit_" + currentUpgrade.visualId + "_";
            AudioInfoVO audioInfo = audioService.GetAudioInfo(prefix + "deploy_fall");

            AudioHandle handle = audioService.PlayFX(audioInfo);
            if (handle != null)
            {
                soundPlaying.Add(handle);
            }
        }

        private const int NUM_ANIMATOR_REACTIVATION_TRIES = 4;

        // IUnitCustomizationScene Api

        public void SetVisibility(bool visibility)
        {
            if (visibility)
            {
                // The object is activated before StartCoroutine, because Unity cannot start a
                // coroutine on an inactive object. For hiding, the coroutine itself deactivates
                // it.
                gameObject.SetActive(true);
            }

            StartCoroutine(SetVisibilityCoroutine(visibility));
        }

        public void SetUnit(UnitModel unit, string activeSkin, string[] skinIds, Dictionary<string, UnitInventoryItemData> skinItemData, IUnitPrefabService unitPrefabService)
        {
            // Only the unit and active skin are used; the skin list, item data and passed service
            // are ignored.
            SetUnit(unit, activeSkin);
        }

        public void SelectSkin(string skinID, bool animated = true)
        {
            if (currentUpgrade == null)
            {
                Debug.LogError("No current senso loaded in garage. Must have used SetUnit before using select skin");
                return;
            }

            // This swaps the skin within the current class. Choosing the skin already shown does
            // nothing, because force is not set.
            SetUnit(currentUpgrade.classId, skinID);
        }

        public void SetZoomedModeActive(bool active, bool animate = true)
        {
            // The customize shot is used by default, and the zoom shot when active is true.
            CameraShot activeShot = cameraCustomizeShot;
            if (active)
                activeShot = cameraCustomizeZoomShot;

            if(animate)
                cameraShotsManager.BlendToShot(activeShot, cameraShotBlendSpeed, cameraBlendCurve, true);
            else
                cameraShotsManager.SetCurrentShot(activeShot);
        }

        public void SetUpgradeProgressState(bool upgradeInProgress)
        {

        }

        public void OnUnitUpgraded()
        {
            PlayUpgradeAnims();
        }

        public void OnUnitUpgraded(UnitUpgradedSignalParams param)
        {
            // Upgrades below Lvl3 only play particles. Lvl3 and above, or params without an
            // entityUpgrade, also trigger the unit's purchase animation.
            if(param.entityUpgrade != null && param.entityUpgrade.upgradeLevel < (int)UnitUpgradeLevel.Lvl3)
            {
                upgradeEffectsParticles.Play();
            }
            else
            {
                PlayUpgradeAnims();
            }
        }

        public void PlayUpgradeAnims()
        {
            if(currentSensoInstance != null)
            {
                Animator animator = currentSensoInstance.GetComponent<Animator>();
                animator.SetTrigger("on_purchase");
            }
            upgradeEffectsParticles.Play();
        }

        /// <summary>
        /// A static cache shared by all instances, filled on the first purchase.
        /// </summary>
        private static AudioInfoVO audioInfo;

        public void OnUnitPurchased()
        {
            Animator animator = currentSensoInstance.GetComponent<Animator>();
            animator.SetTrigger("on_purchase");

            Debug.Log("SENSO PURCHASE EFFECTS HERE");
            // The audio info is looked up by its numeric id only once, and later purchases reuse
            // the cached value.
            audioService.PlayFX(audioInfo ?? (audioInfo = audioService.GetAudioInfo(1156897440)));

            upgradeEffectsParticles.Play();
        }

        public void OnUnitEquipped()
        {
            Animator animator = currentSensoInstance.GetComponent<Animator>();
            animator.SetTrigger("on_equip");
            Debug.Log("SENSO EQUIPPED EFFECTS HERE");
        }
    }
}
