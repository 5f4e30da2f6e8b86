/*
 * Presents a building on the board: its animator, visual parts, idle effect, unit indicator, and
 * the damage and destruction sequences. Init must run first, since the other members read the
 * associatedBuilding, prefabSettings, animator and indicator it sets. PlayDamagedAnimCoroutine
 * updates the indicators and plays the damaged clip, or hands a lethal hit on to
 * PlayDestroyedAnimCoroutine. That coroutine swaps the parts to an alpha-blended shader, waits for
 * the death clip, fades the building out and waits for the death effect. It then signals the
 * destruction and has the building's GameObject removed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
    public class BuildingView : GamePieceView
    {
        [Inject]
        public IUnitIndicatorsService unitIndicatorsService { get; set; }

        [Inject]
        public BuildingDestroyedSignal buildingDestroyedSignal { get; set; }

        [Inject]
        public ILootDataProvider lootData { get; set; }

        [Inject]
        public IGameObjectService<BuildingModel> buidlingGameObjectService { get; set; }

        [Inject]
        public UnitDamagedSignal unitDamagedSignal { get; set; }
        
        [Inject]
        public IShaderLibraryService shaderLibrary { get; set; }
        
        [Inject]
        public IFxService fxService { get; set; }
        
        [Inject]
        public IMatchPlayers matchPlayers { get; set; }

        public UnitEffectView unitEffectView;

        public List<ComponentVisual> componentVisuals = new List<ComponentVisual>();
        public Dictionary<ComponentType, IPerAttackComponentVisual> combatComponentVisualDictionary = new Dictionary<ComponentType, IPerAttackComponentVisual>();
        public Dictionary<ComponentType, ICommandComponentVisual> commandComponentVisualDictionary = new Dictionary<ComponentType, ICommandComponentVisual>();
        public Dictionary<ComponentType, IEffectComponentVisual> effectComponentVisualDictionary = new Dictionary<ComponentType, IEffectComponentVisual>();

        public List<ComponentVisual> dynamicComponents = new List<ComponentVisual>();

        public UnitIndicator unitIndicator { get; private set; }
        public BuildingModel associatedBuilding { get; private set; }
        /// <summary>
        /// Reads through associatedBuilding, so it can be used only after Init has set that.
        /// </summary>
        public UnitModel associatedUnit { 
            get{ return associatedBuilding.associatedUnitBuilding; }}

        public UnitVisualStateView visualStateView { get; private set; }
        
        public UnitPrefabSettings prefabSettings { get; private set; }

        public TurboAnimatorWrapper animator { get; private set; }

        public bool isVisible { get; set; }
        
        /// <summary>
        /// The first value is the number of seconds before the end of the death clip at which the
        /// fade begins; the second is the speed passed to the fade. SetBuildingFadeoutTime replaces
        /// both.
        /// </summary>
        private float buildingDeathFadeoutDelay = 0.5f;
        private float buildingDeathFadeoutSpeed = 1f;
        
        public FxInfo idleFxInfo { get; private set; }
        public FxHandle idleFxHandle { get; private set; }

        /// <summary>
        /// Linear search of componentVisuals that returns the first entry of type T in list order,
        /// or null when none matches.
        /// </summary>
        public T GetVisualComponent<T>() where T : ComponentVisual
        {
            foreach (ComponentVisual com in componentVisuals)
            {
                if (com is T )
                {
                    return (T)com;
                }
            }
            return null;
        }

        public void Init(BuildingModel building)
        {
            if (building == null)
            {
                throw new System.ArgumentNullException("building");
            }

            associatedBuilding = building;
            name = building.id;

            animator = modelGameObject.AddMissingComponent<TurboAnimatorWrapper>();
            animator.SetToRunStatesOnceBeforeReportingStateChange();
            animator.animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            // Starting the close state at a random normalized time between 0 and 1 keeps buildings
            // from animating in step.
            animator.Play("close", 0, UnityEngine.Random.Range(0f, 1f));
            
            // prefabSettings is read before the idle effect and SetupVisuals, both of which depend
            // on it.
            prefabSettings = modelGameObject.GetComponent<UnitPrefabSettings>();
            // The last argument is true when the building's owner is not the local player,
            // compared by player id.
            idleFxInfo = fxService.CreateFxInfo(prefabSettings.movementSettings.idelFX, effectsContainer.transform, associatedUnit.owner.id != matchPlayers.localPlayer.id);
            SetupVisuals();

            visualStateView = gameObject.GetComponent<UnitVisualStateView>();
            visualStateView.Init(associatedUnit, prefabSettings);

            unitIndicator = gameObject.AddComponent<UnitIndicator>();
            unitIndicator.Init(associatedBuilding.associatedUnitBuilding);
            unitIndicator.indicatorGO = unitIndicatorsService.CreateUnitIndicator(unitIndicator);
            // The indicator starts enabled only if the building's GameObject is active in the
            // hierarchy.
            unitIndicator.enabled = gameObject.activeInHierarchy;

            if (building.isLoot)
            {
                int funds = lootData[building.associatedUnitBuilding.droppedLootId].funds;
            }
            
            SetupAudioInfos(matchPlayers, building.associatedUnitBuilding);
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The indicator object made by the service in Init is handed back to it, then the
            // component itself is destroyed.
            unitIndicatorsService.DestroyUnitIndicator(unitIndicator);
            Destroy(unitIndicator);
        }

        /// <summary>
        /// Takes effect only if called before PlayDestroyedAnimCoroutine computes its fade point.
        /// </summary>
        public void SetBuildingFadeoutTime(float inTime, float inSpeed)
        {
            buildingDeathFadeoutDelay = inTime;
            buildingDeathFadeoutSpeed = inSpeed;
        }
        
        private void SetupVisuals()
        {
            // Runs before the renderers' sharedMaterial is read, so each visual part records the
            // material this call leaves on its renderer; the destroyed sequence later changes the
            // shader on those recorded materials.
            prefabSettings.gameObject.MakeMaterialsUniqueInObject();

            foreach (var visualPart in prefabSettings.visualSettings.visualParts)
            {
                visualPart.animator.runtimeAnimatorController = statusAnimController;
                visualPart.material = visualPart.transform.transform.GetComponent<Renderer>().sharedMaterial;
            }

            // Distinct removes repeats, so three parts using two materials give an array of two.
            prefabSettings.visualSettings.sharedMaterials = prefabSettings.visualSettings.visualParts.Select(p => p.material).Distinct().ToArray();
                                                
            // The handle is created only once, so a second SetupVisuals replays the existing idle
            // effect instead of making another.
            if (idleFxHandle == null && idleFxInfo != null)
            {
                idleFxHandle = fxService.CreateFxHandle(idleFxInfo);
            }
            
            if (idleFxHandle != null)
            {
                idleFxHandle.Play();   
                if (idleFxHandle.rootEffect != null)
                {
                    // When the idle effect's root carries an HqIndicatorEffectView, it receives
                    // the owner's player id.
                    HqIndicatorEffectView effectView = idleFxHandle.rootEffect.GetComponent<HqIndicatorEffectView>();
                    if (effectView != null)
                    {
                        effectView.playerId = associatedUnit.owner.id;
                    }
                }
            }
        }

        public void SetVisibility(bool visible)
        {
            // isVisible is stored even when the animator or a part's renderer is missing; the
            // animator, each part renderer and the indicator follow the same flag.
            isVisible = visible;

            if (animator.GetAnimator() != null)
                animator.GetAnimator().enabled = visible;

            foreach (UnitVisualPartInfo unitVisualPartInfo in prefabSettings.visualSettings.visualParts)
            {
                if (unitVisualPartInfo.transform.GetComponent<Renderer>() != null)
                    unitVisualPartInfo.transform.GetComponent<Renderer>().enabled = visible;
            }

            if (unitIndicator != null)
            {
                unitIndicator.SetUnitIndicatorVisible(visible);
            }
        }

        public void SetOpenAnimationState(bool isOpen, bool forceToEnd = false)
        {
            // Loot buildings and views without an animator never animate open or closed, yet the
            // mediator's isOpen flag still changes.
            if (animator == null || associatedBuilding.isLoot)
            {
                return;
            }

            animator.SetBool("is_open", isOpen);
            if(forceToEnd)
            {
                // forceToEnd jumps to the open state at normalized time 1, its last frame, instead
                // of letting the transition play.
                animator.Play("open", 0, 1f);
            }
        }

        public override IEnumerator PlayDamagedAnimCoroutine(int newHealth, int damage, bool isEffectiveDamage, float delay = 0f)
        {
            if (isEffectiveDamage)
            {
                unitIndicatorsService.ShowEffectiveAttackAwesome(associatedBuilding.associatedUnitBuilding);
            }
            
            // The indicators, the damage signal and the damage numbers all go out before the death
            // check, so a lethal hit still shows its damage.
            StartCoroutine(unitIndicatorsService.UpdateAllIndicatorsForUnit(associatedUnit, newHealth));
            unitDamagedSignal.Dispatch(associatedUnit.uid, newHealth);
            unitIndicatorsService.ShowDamageInfo(associatedUnit, damage, isEffectiveDamage);

            if (newHealth <= 0)
            {
                // Health of zero or below hands over to the destroyed sequence and waits for it,
                // skipping the damaged clip.
                yield return StartCoroutine(PlayDestroyedAnimCoroutine());
                yield break;
            }

            if(unitEffectView != null)
            {
                // The float cast avoids integer division: 30 health out of 120 gives 0.25 rather
                // than 0.
                unitEffectView.UpdateDamagedEffects(newHealth / (float)associatedUnit.hpMax);    
            }

            string damagedStateName = "damaged";

            animator.Play(damagedStateName, 0, 0f);
            // Play takes effect on a later animator update, so the first loop waits for the
            // damaged state to begin and the second waits for it to end.
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName(damagedStateName))
            {
                yield return null;
            }

            while (animator.GetCurrentAnimatorStateInfo(0).IsName(damagedStateName))
            {
                yield return null;
            }
        }

        public override IEnumerator PlayDestroyedAnimCoroutine(bool isEffectiveDamage = false, float delay = 0f)
        {
            animator.SetTrigger("on_destroyed");

            unitIndicator.SetUnitIndicatorVisible(false);

            if(unitEffectView != null)
            {
                unitEffectView.StopAllEffects();
            }

            if (idleFxHandle != null)
            {
                idleFxHandle.Stop();   
            }

            FxInfo deathFxInfo = fxService.CreateFxInfo(prefabSettings.deathSettings.deathFX, null, false);
            FxHandle deathFxHandle = null;
            if (deathFxInfo != null)
            {
                // The death effect is placed at the building's position under the match effects
                // parent, not under the building's own transform.
                deathFxHandle = fxService.CreateFxHandle(deathFxInfo, true, MatchSceneRoot.instance.matchEffectsParent, transform.position);
            }

            //disable shadow rendering for performance reasons, and allow the FXs that spawn to move around
            foreach (Renderer shadowMeshRenderer in prefabSettings.visualSettings.shadowMeshRenderers)
            {
                shadowMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }

            var unitAlphaBlendShader = shaderLibrary.GetShader("SuperSenso/Senso_Units_AlphaBlend");
            foreach (UnitVisualPartInfo visualPart in prefabSettings.visualSettings.visualParts)
            {
                    visualPart.material.shader = unitAlphaBlendShader;
                // Render queue 3000 is Unity's transparent queue, so the alpha-blended parts draw
                // with transparent geometry while they fade.
                visualPart.material.renderQueue = 3000;
            }

            // The on_destroyed trigger takes effect on a later update, so this waits for the
            // destroyed state before reading its length.
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("destroyed"))
            {
                yield return null;
            }

            float lengthOfDeathAnim = animator.GetCurrentAnimatorStateInfo(0).length;
            // Wait for a certain amount of time before fading out the building
            float normalizedTimeToWaitFor = (lengthOfDeathAnim - buildingDeathFadeoutDelay) / lengthOfDeathAnim;

            // The wait also ends when the animator leaves both destroyed states or the animator
            // reference is null.
            while (animator != null 
                   && ( 
                       (animator.GetCurrentAnimatorStateInfo(0).IsName("destroyed")
                       || animator.GetCurrentAnimatorStateInfo(0).IsName("destroyed_critical"))
                       && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < normalizedTimeToWaitFor))
            {
                yield return null;
            }
            Coroutine fadeoutCoroutine =
                StartCoroutine(visualStateView.DeathFadeOutCoroutine(null, buildingDeathFadeoutSpeed));
            yield return fadeoutCoroutine;
            

            // The death effect is waited out and released before the building goes, and the
            // destroyed signal is dispatched before the GameObject is removed.
            if (deathFxHandle != null)
            {
                while (deathFxHandle.IsPlaying())
                {
                    yield return null;
                }
                fxService.DestroyFxHandle(deathFxHandle);
            }

            buildingDestroyedSignal.Dispatch(associatedBuilding);
            buidlingGameObjectService.DestroyGameObject(associatedBuilding);
        }
    }
}
