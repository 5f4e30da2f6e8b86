/*
 * Shows one unit skin on a garage pad. It loads the unit prefab for a visual id, instantiates it
 * under a scaled container, positions and fits it, and keeps its animators, rings and particles in
 * step with the selected, owned and upgrading state. SetUnit stores state and restarts the loading
 * coroutine. Until that coroutine finishes, SetSelected, SetOwned and SetUpgradeProgressState only
 * record their flag, and the coroutine applies all three once the instance exists. Purchase, equip
 * and upgrade effects play their particles at any time but drive animators only after loading.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Collections;
using ZeroFormatter;

namespace RalveZa
{
    [RequireComponent(typeof(UIWidget))]
    [RequireComponent(typeof(BasePresentableView))]
    public class UnitGarageUnitPadView : View
    {
        #region Injections
        [Inject]
        public IPlayerColorService playerColorService { get; set; }

        [Inject]
        public IFxService fxService { get; set; }
        #endregion

        #region Components
        public BasePresentableView presentable { get; private set; }

        public Transform unitContainer = null;

        public UnitTurntable turnTable = null;

        public CurveConstraint curveConstraint = null;

        public Animator unitAnimator { get; private set; }

        public UIWidget ringsContainer = null;

        public RuntimeAnimatorController unitPartAnimController = null;
        #endregion

        #region Particles
        [Header("Particles")]
        public ParticleSystem upgradeProgressParticles = null;

        public ParticleSystem upgradeParticles = null;

        public ParticleSystem purchaseParticles = null;

        public ParticleSystem equipParticles = null;

        #endregion

        #region Settings
        
        /// <summary>
        /// Upper bound for the unit's top in world Y; a taller unit has its container scaled down
        /// to fit.
        /// </summary>
        public float maxUnitHeight = 1.88f;

        /// <summary>
        /// Base scale applied to unitContainer before the height fit.
        /// </summary>
        public float unitScale = 200.0f;

        public UnitPrefabSettings unitPrefabSettings { get; private set; }

        public LoadingIndicatorView loadingIndicator;

        #endregion

        #region Private properties

        private IUnitPrefabService unitPrefabService = null;
        
        private bool isSelected = false;

        private bool isOwned = false;

        private bool isUpgrading = false;

        /// <summary>
        /// Handle to the running load, so a new SetUnit can stop it.
        /// </summary>
        private Coroutine setUnitCoroutine = null;

        #endregion

        #region Public properties
        public UnitModel associatedUnit { get; private set; }

        public string associatedVisualId { get; private set; }

        /// <summary>
        /// False while a prefab is loading; the state setters skip visual work until it is true.
        /// </summary>
        public bool unitLoaded { get; private set; }

        #endregion

        #region Public API

       

        /// <summary>
        /// Stores state and loads the model. A second call on a live pad stops the earlier load
        /// before starting a new one, so only one instance is created.
        /// </summary>
        public void SetUnit(UnitModel unit,string unitVisualId,bool isOwned,IUnitPrefabService unitPrefabService)
        {
            this.associatedUnit = unit;

            this.associatedVisualId = unitVisualId;

            this.unitPrefabService = unitPrefabService;

            // Selection and upgrading reset for every new unit, while isOwned comes from the
            // caller.
            this.isSelected = false;

            this.isOwned = isOwned;

            this.isUpgrading = false;

            if (this.setUnitCoroutine != null) {
                StopCoroutine (this.setUnitCoroutine);
            }

            // StartCoroutine runs the body up to its first yield right away, so the old instance
            // is destroyed and unitLoaded is cleared before SetUnit returns.
            this.setUnitCoroutine = StartCoroutine (SetUnitCoroutine ());
        }

        #endregion

        #region Private API

        private IEnumerator SetUnitCoroutine()
        {
             // Destroys the instance left by an earlier load through the prefab service before
             // making a new one.
             if (this.unitPrefabSettings != null) {
                this.unitPrefabService.DestroyUnit (this.unitPrefabSettings.gameObject);
                this.unitPrefabSettings = null;
            }

            unitLoaded = false;
            this.loadingIndicator.presentableView.PresentView ();
            // Waits for the prefab service to load the visual id; the loading indicator stays up
            // meanwhile.
            yield return StartCoroutine (this.unitPrefabService.LoadUnitPrefabCoroutine (this.associatedVisualId));
            this.loadingIndicator.presentableView.HideView (true);
            // The container is reset to unitScale on each load, so the height fit below starts
            // from the base scale rather than compounding an earlier fit.
            this.unitContainer.localScale = Vector3.one * unitScale;
            GameObject unitGO = this.unitPrefabService.CreateUnitInstance (this.associatedVisualId, this.unitContainer);
            GameObjectUtil.SetLayerRecursive (unitGO, this.gameObject.layer);
            this.unitAnimator = unitGO.GetComponent<Animator> ();
            this.unitPrefabSettings = unitGO.GetComponent<UnitPrefabSettings> ();
            // AddMissingComponent adds the idle and animation-event components only when the
            // prefab lacks them.
            NGUITools.AddMissingComponent<UnitRunRandomIdles> (unitGO);
            var evts = NGUITools.AddMissingComponent<UnitAnimationEventSignals> (unitGO);

            var effectView = this.fxService.SetupFXOnUnit(null, unitGO, null);

            effectView.PlayStartEffects ();

            // Adjust unit Y position based on foot position
            var unitBounds = this.unitPrefabSettings.visualSettings.boundingBox;
            var unitPos = unitGO.transform.localPosition;

            // Movement types other than Air, Ground and Sea keep the prefab's own local Y.
            switch(this.associatedUnit.movementTypeFlag)
            {
                // Example: a bounds centre y of 0.5 and a size y of 2 give y = -0.5 + 1 = 0.5.
                case UnitMovementType.Air:
                    // Hover in the air a bit
                    unitPos.y = -unitBounds.center.y + unitBounds.size.y * 0.5f;
                break;

                case UnitMovementType.Ground:
                case UnitMovementType.Sea:
                    // Directly on the ground
                    unitPos.y = 0;
                break;
            }

            unitGO.transform.localPosition = unitPos;

            // Scale unit to fit max preview height
            float currentHeight = unitGO.transform.TransformPoint(new Vector3(0,unitBounds.max.y,0.0f)).y;
            // currentHeight is the world Y of the bounds top after scaling by unitScale. With
            // maxUnitHeight 1.88 and a top at 3.76, scaleFactor is 0.5 and the container is
            // halved; units already under the limit keep their size.
            if(currentHeight > this.maxUnitHeight)
            {
                // adjust scale
                var scaleFactor = this.maxUnitHeight / currentHeight;
                this.unitContainer.localScale *= scaleFactor;
            }

            // Every visual part casts and receives shadows; parts that have an animator also get
            // the shared controller and the current flags.
            foreach(var part in this.unitPrefabSettings.visualSettings.visualParts)
            {
                var renderer = part.transform.GetComponent<Renderer>();

                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                renderer.receiveShadows = true;
                
                if (part.animator == null)
                    continue;
                part.animator.runtimeAnimatorController = this.unitPartAnimController;
                // Rebind runs after the controller swap so the animator uses the new controller
                // before its bools are set.
                part.animator.Rebind();
                part.animator.SetBool("is_selected",this.isSelected);
                part.animator.SetBool("is_owned",this.isOwned);
                part.animator.SetBool("is_upgrading", this.isUpgrading);
            }
            
            foreach(var shadowRenderer in this.unitPrefabSettings.visualSettings.shadowMeshRenderers)
            {
                // The prefab's own shadow meshes are switched off, leaving shadows to the
                // renderers set above.
                shadowRenderer.enabled = false;
            }

            // Marked loaded before calling the setters, because they return early while unitLoaded
            // is false; flags changed during loading are applied here.
            unitLoaded = true;
            SetSelected(isSelected);
            SetOwned(isOwned);
            SetUpgradeProgressState(isUpgrading);
            UpdateUnitTeamColor();
        }

        public void UpdateUnitTeamColor()
        {
            // Colors the whole container hierarchy with the local user's color from the player
            // color service.
            this.playerColorService.SetViewColor(this.unitContainer.gameObject, playerColorService.GetLocalUserColor());
        }

        public void SetSelected(bool selected)
        {
            isSelected = selected;

            if (!unitLoaded)
                return;

            // The rings use the unit_select swatch when selected and unit_na otherwise.
            GUIUtils.SetActiveColorSwatch(ringsContainer, selected ? ColorID.unit_select : ColorID.unit_na);

            foreach(var part in this.unitPrefabSettings.visualSettings.visualParts)
            {
                if (part.animator == null)
                    continue;
                part.animator.SetBool("is_selected",selected);
            }

            // The alternate idle trigger fires only when selecting, and only if the instance has
            // an Animator.
            if(selected && unitAnimator != null)
            {
                this.unitAnimator.SetTrigger("on_idle_alternate");
            }
        }

        public void SetOwned(bool owned)
        {
            this.isOwned = owned;

            if (!unitLoaded)
                return;
            
            foreach(var part in this.unitPrefabSettings.visualSettings.visualParts)
            {
                if (part.animator == null)
                    continue;
                part.animator.SetBool("is_owned", owned);
            }
        }

        public void SetUpgradeProgressState(bool inProgress)
        {
            isUpgrading = inProgress;

            if (!unitLoaded)
                return;

            // Particles
            if (inProgress)
            {
                // Entering progress stops any finished-upgrade burst and starts the progress loop.
                // Leaving it only stops the loop; is_upgrading is cleared later by
                // PlayUpgradeAnims.
                this.upgradeParticles.Stop();

                this.upgradeProgressParticles.Play();

                foreach(var part in this.unitPrefabSettings.visualSettings.visualParts)
                {
                    if (part.animator == null)
                        continue;
                    part.animator.SetBool("is_upgrading",true);
                }
            }
            else
            {
                this.upgradeProgressParticles.Stop();
            }
            
            
        }

        public void PlayUpgradeAnims()
        {
            // Particles play even before the unit is loaded; animator triggers need a loaded
            // instance.
            this.upgradeProgressParticles.Stop();

            this.upgradeParticles.Play();

            if (unitLoaded) {
                // The unit animator receives the on_purchase trigger, while each part clears
                // is_upgrading and fires on_upgrade.
                this.unitAnimator.SetTrigger ("on_purchase");
                foreach(var part in this.unitPrefabSettings.visualSettings.visualParts)
                {
                    if (part.animator == null)
                        continue;
                    part.animator.SetBool("is_upgrading",false);
                    part.animator.SetTrigger("on_upgrade");
                }
            }
        }

        public void PlayPurchaseAnims()
        {
            if (unitLoaded) {
                // Restarts the purchase state from its beginning on layer 0.
                this.unitAnimator.Play ("purchase", 0, 0.0f);
            }

            this.purchaseParticles.Play();

            // Purchasing sets is_owned true on the part animators; while loading, the flag is only
            // recorded.
            SetOwned(true);
        }

        public void PlayEquipAnims()
        {
           if (unitLoaded) {
                this.unitAnimator.Play ("victory", 0, 0.0f);
            }

            this.equipParticles.Play();

            // Equipping also sets owned, as a purchase does.
            SetOwned(true);
        }

        #endregion
    }
}
