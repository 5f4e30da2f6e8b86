/*
 * Drives how one unit looks and moves on the board. It binds the view to its model, plays the
 * attack, damage and death sequences as coroutines, spawns particle effects, turns and places the
 * unit, and swaps shaders or animator controllers for the frozen, hologram and inactive looks.
 * Init must run first, because it fills animator, prefabSettings, visualStateView, unitIndicator
 * and unitEffectView, which later methods use directly. The coroutines poll the name of the
 * animator's layer 0 state every frame to find when a clip starts and ends, then hand off to
 * effect controllers, indicator services and signals. When a unit with neuromancerDeathDamage
 * above zero dies, damage and stun state spread to allied views on adjacent tiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.Rendering;
using ZeroFormatter;

namespace RalveZa
{
    public class UnitView : GamePieceView
    {
        /// <summary>
        /// Binder resolved under a named key; PlayAttackAnimCoroutine uses it to inject the effect
        /// controller that it adds at runtime.
        /// </summary>
        [Inject(GameSceneInjection.INJECTION_BINDER)]
        public ICrossContextInjectionBinder injectionBinder { get; set; }

        /// <summary>
        /// Dispatched with the model as the very last step of PlayDestroyedAnimCoroutine, after the
        /// fadeout and the death particles have finished.
        /// </summary>
        [Inject] public UnitDestroyedSignal unitDestroyedSignal { get; set; }

        /// <summary>
        /// Dispatched with the uid and the new health on every damage, before the coroutine checks
        /// whether the unit dies.
        /// </summary>
        [Inject] public UnitDamagedSignal unitDamagedSignal { get; set; }

        [Inject] public SetUnitToInactiveSignal setUnitToInactiveSignal { get; set; }

        /// <summary>
        /// Creates and destroys the indicator object, and shows salvo, damage, shield-break and
        /// ready-state feedback for this unit.
        /// </summary>
        [Inject] public IUnitIndicatorsService unitIndicatorsService { get; set; }

        /// <summary>
        /// Converts between tile coordinates and world positions; used for facing, placement and
        /// the neighbour search in the death explosion.
        /// </summary>
        [Inject] public IMatchGridService gridService { get; set; }

        /// <summary>
        /// Read by FaceTeamDirection to find where the owner sits in the match's player state list.
        /// </summary>
        [Inject] public ICurrentMatchService currentMatchService { get; set; }

        /// <summary>
        /// Supplies the trait statistics that decide whether an attack plays its critical variant.
        /// </summary>
        [Inject] public IUnitTraitService unitTraitService { get; set; }

        /// <summary>
        /// Returns shaders by name for the death fade and the hologram swaps.
        /// </summary>
        [Inject] public IShaderLibraryService shaderLibrary { get; set; }

        /// <summary>
        /// Compared against the owner in SetInactiveState and passed to SetupAudioInfos during
        /// Init.
        /// </summary>
        [Inject] public IMatchPlayers matchPlayers { get; set; }

        /// <summary>
        /// Preloads the attack and death effects, then creates and destroys the death effect
        /// handle.
        /// </summary>
        [Inject] public IFxService fxService { get; set; }

        /// <summary>
        /// Provides every unit game object that the neuromancer explosion scans for neighbours.
        /// </summary>
        [Inject] public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
        /// <summary>
        /// Plays a pending neuromancer death result without animation.
        /// </summary>
        [Inject] public IDestroyUnitVisualHelperService destroyUnitHelperService { get; set; }
        /// <summary>
        /// Set at the start of Init; SetFrozenState returns without doing anything while it is
        /// false.
        /// </summary>
        public bool isInitialized { get; private set; }
        /// <summary>
        /// Added to this object by Init; it owns the health bar and the overlay that the show and
        /// hide methods toggle.
        /// </summary>
        public UnitIndicator unitIndicator { get; set; }

        public UnitModel associatedUnit { get; set; }

        /// <summary>
        /// Copied from unit.uid in Init; used to find this unit's pending entry in the neuromancer
        /// death results.
        /// </summary>
        public int associatedUnitId { get; set; }

        #region Unity Components

        /// <summary>
        /// Setting this also caches the renderer material, so that SetDropShadowTransparancy can
        /// change it later. A null value clears the cache, and a non-null object must carry a
        /// Renderer.
        /// </summary>
        public GameObject dropShadow
        {
            get => _dropShadow;
            set
            {
                _dropShadow = value;
                dropShadowMat = value != null ? value.GetComponent<Renderer>().material : null;
            }
        }

        /// <summary>
        /// Cached material of the drop shadow; it is null whenever no shadow is set.
        /// </summary>
        private Material dropShadowMat;

        private GameObject _dropShadow;

        

        /// <summary>
        /// Wrapper on the model object; Init attaches it, and every animation trigger and state
        /// poll below goes through it.
        /// </summary>
        public TurboAnimatorWrapper animator { get; private set; }

        /// <summary>
        /// Read from the model in Init; it holds the visual parts, shadow renderers, attack clips
        /// and death settings that most methods iterate.
        /// </summary>
        public UnitPrefabSettings prefabSettings { get; private set; }

        /// <summary>
        /// Each of these prefabs is spawned by its Play method only when it is assigned; a null
        /// field makes that method do nothing.
        /// </summary>
        public GameObject startTurnEffectPrefab;
        public GameObject healEffectPrefab;
        public GameObject neuromancerCurseEffectPrefab;
        public GameObject neuromancerExplosionEffectPrefab;

        private UnitAnimationEventSignals _animationEventSignals;

        /// <summary>
        /// The setter also tells a UnitEffectView on this object about the change, so the effect
        /// view can hook the new animation event component. Init assigns it.
        /// </summary>
        public UnitAnimationEventSignals animationEventSignals
        {
            get => _animationEventSignals;
            set
            {
                _animationEventSignals = value;
                var effectView = GetComponent<UnitEffectView>();
                if (effectView != null)
                {
                    effectView.AddUnitAnimationEvent();
                }
            }
        }


        /// <summary>
        /// Fetched in Init from this object; it handles the death fadeout and part of the hologram
        /// look.
        /// </summary>
        public UnitVisualStateView visualStateView { get; set; }

        /// <summary>
        /// Destroyed together with the indicator in OnDestroy.
        /// </summary>
        public UnitAuraView auraView;

        public UnitEffectView unitEffectView;

        /// <summary>
        /// Looked up in the scene by WaitUntilIdle the first time it is needed, then reused.
        /// </summary>
        private HSBCTweaker hsbcTweaker;

        //For hologram mission events
        public bool isVisible { get; set; }

        #endregion

        #region Per Attack/Command components
        /// <summary>
        /// Searched in order by GetVisualComponent; AddComponentVisual appends only components
        /// added as dynamic.
        /// </summary>
        public List<ComponentVisual> componentVisuals = new List<ComponentVisual>();
        public Dictionary<ComponentType, ComponentVisual> componentVisualDictionary = new Dictionary<ComponentType, ComponentVisual>();
        /// <summary>
        /// The per-attack, command and effect dictionaries get an entry for every added component
        /// that implements their interface, dynamic or not. Each is keyed by component type, so a
        /// second component of the same type makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<ComponentType, IPerAttackComponentVisual> combatComponentVisualDictionary = new Dictionary<ComponentType, IPerAttackComponentVisual>();
        public Dictionary<ComponentType, ICommandComponentVisual> commandComponentVisualDictionary = new Dictionary<ComponentType, ICommandComponentVisual>();
        public Dictionary<ComponentType, IEffectComponentVisual> effectComponentVisualDictionary = new Dictionary<ComponentType, IEffectComponentVisual>();
        /// <summary>
        /// Components added with isDynamic true; removing one of them also destroys its game
        /// object.
        /// </summary>
        public List<ComponentVisual> dynamicComponents = new List<ComponentVisual>();

        #endregion

        /// <summary>
        /// When greater than zero, this is both the damage this unit's death deals and the value
        /// copied onto the neighbours it hits, so their deaths can explode in turn.
        /// </summary>
        public int neuromancerDeathDamage = -1;

        public UnitView()
        {
        }

        /// <summary>
        /// Linear scan that returns the first visual of type T or a subtype of it, or null when
        /// there is none.
        /// </summary>
        public T GetVisualComponent<T>() where T : ComponentVisual
        {
            for (int i = 0; i < componentVisuals.Count; i++)
            {
                if (componentVisuals[i] is T)
                {
                    return (T)componentVisuals[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Registers the component in each interface dictionary it implements. Only a dynamic
        /// component also goes into the list, the dynamic list and the type dictionary. For a
        /// duplicate type, the error is logged first and then Dictionary.Add throws
        /// ArgumentException.
        /// </summary>
        public void AddComponentVisual(ComponentVisual component, bool isDynamic = true)
        {
            var type = component.GetComponentType();
            if (component is IPerAttackComponentVisual combatVisual)
            {
                combatComponentVisualDictionary.Add(type, combatVisual);
            }
            if (component is ICommandComponentVisual commandVisual)
            {
                commandComponentVisualDictionary.Add(type, commandVisual);
            }
            if (component is IEffectComponentVisual effectVisual)
            {
                effectComponentVisualDictionary.Add(type, effectVisual);
            }
            if (isDynamic)
            {
                dynamicComponents.Add(component);
                componentVisuals.Add(component);
                if (componentVisualDictionary.ContainsKey(type))
                {
                    Logger.Error($"Component Visual Dictionary contains key {type.id} already!");
                }
                componentVisualDictionary.Add(type, component);
            }
        }

        /// <summary>
        /// Removal is by type key, so it drops whatever entry holds that type. A dynamic
        /// component's game object is destroyed as well, so the caller must not use it afterwards.
        /// Missing entries are ignored.
        /// </summary>
        public void RemoveComponentVisual(ComponentVisual component, bool isDynamic = true)
        {
            var type = component.GetComponentType();
            if (component is IPerAttackComponentVisual)
            {
                combatComponentVisualDictionary.Remove(type);
            }
            if (component is ICommandComponentVisual)
            {
                commandComponentVisualDictionary.Remove(type);
            }
            if (component is IEffectComponentVisual)
            {
                effectComponentVisualDictionary.Remove(type);
            }
            if (isDynamic)
            {
                dynamicComponents.Remove(component);
                componentVisuals.Remove(component);
                componentVisualDictionary.Remove(type);
                UnityEngine.Object.Destroy(component.gameObject);
            }
        }

        /// <summary>
        /// Setup order matters. The animator wrapper and prefab settings come from the model before
        /// anything reads them. Setting animationEventSignals triggers the effect view hook. The
        /// ready and inactive states come last because they depend on the model's exhaustion.
        /// </summary>
        public void Init(UnitModel unit)
        {
            isInitialized = true;
            associatedUnit = unit;
            associatedUnitId = unit.uid;
            name = unit.id;

            animator = this.modelGameObject.AddMissingComponent<TurboAnimatorWrapper>();
            prefabSettings = this.modelGameObject.GetComponent<UnitPrefabSettings>();

            animationEventSignals = this.modelGameObject.GetComponent<UnitAnimationEventSignals>();

            //set the animation controller for `status` animation layer
            foreach (var partInfo in prefabSettings.visualSettings.visualParts)
            {
                if (partInfo.animator == null)
                {
                    continue;
                }
                partInfo.animator.runtimeAnimatorController = statusAnimController;
            }

            visualStateView = GetComponent<UnitVisualStateView>();
            // The UnitVisualStateView must already sit on this object, because the death fade and
            // the hologram state both call into it.
            visualStateView.Init(associatedUnit, prefabSettings);

            unitIndicator = gameObject.AddComponent<UnitIndicator>();
            unitIndicator.Init(associatedUnit);
            // The service builds the visible indicator object and hands it back to the component
            // that created it.
            unitIndicator.indicatorGO = unitIndicatorsService.CreateUnitIndicator(unitIndicator);
            // Enabled only when this object is active in the hierarchy, matching what OnEnable and
            // OnDisable do later.
            unitIndicator.enabled = gameObject.activeInHierarchy;

            unitEffectView = GetComponent<UnitEffectView>();

            //Set unit sound infos
            SetupAudioInfos(matchPlayers, unit);

            PreloadCombatFX();

            neurospecial = unit.neurospecial;
            // The ready state is the opposite of exhaustion. SetInactiveState only changes units
            // owned by the local player.
            unitIndicatorsService.SetUnitReadyState(this.associatedUnit, !this.associatedUnit.isExhausted());
            this.SetInactiveState(this.associatedUnit.isExhausted());
        }

        /// <summary>
        /// Coroutines are stopped first so that none of them keep running against the indicator
        /// destroyed below. The indicator is released through the service and then its component is
        /// destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            StopAllCoroutines();
            base.OnDestroy();
            unitIndicatorsService.DestroyUnitIndicator(this.unitIndicator);
            Destroy(this.unitIndicator);
            Destroy(this.auraView);
        }

        /// <summary>
        /// Loads the death and attack effect prefabs during Init, ahead of the first attack or
        /// death.
        /// </summary>
        private void PreloadCombatFX()
        {
            fxService.PreloadFxPrefab(prefabSettings.deathSettings.deathFX);
            fxService.PreloadFxPrefab(prefabSettings.attackSettings.attackFX);
        }

        /// <summary>
        /// Delay is the number of seconds before the end of the death clip at which the fade
        /// starts. For example, a 2 s clip with 0.5 s gives a normalized start of 0.75. Speed is
        /// passed to DeathFadeOutCoroutine.
        /// </summary>
        private float unitDeathFadeoutDelay = 0.5f;
        private float unitDeathFadeoutSpeed = 2f;

        public void SetUnitFadeoutTime(float inTime, float inSpeed)
        {
            unitDeathFadeoutDelay = inTime;
            unitDeathFadeoutSpeed = inSpeed;
        }

        /// <summary>
        /// Puts the clip with the given name into the "attack" slot of the override controller.
        /// </summary>
        public void SetCurrentAttackAnim(string clipName)
        {
            SetAnimationClip("attack", clipName, prefabSettings.attackSettings.attackAnimClips);
        }

        /// <summary>
        /// The runtime controller must be an AnimatorOverrideController, or the cast throws. The
        /// first clip whose name matches exactly replaces the slot, and Rebind makes the animator
        /// use it. An unknown name only logs a warning and leaves the slot as it was.
        /// </summary>
        private void SetAnimationClip(string animSlot, string clipName, AnimationClip[] clips)
        {
            if (animator != null)
            {
                var overrider = (AnimatorOverrideController)animator.runtimeAnimatorController;
                var clip = clips.FirstOrDefault(c => c.name == clipName);

                if (clip != null)
                {
                    overrider[animSlot] = clip;
                    animator.Rebind();
                }
                else
                {
                    Logger.Warn($"Unit doesn't have a '{animSlot}' clip named {clipName}", gameObject);
                }
            }
        }

        /// <summary>
        /// Both are in seconds. The first limits the wait for an attack state to begin; the second
        /// limits the wait for the death particles.
        /// </summary>
        private const float ATTACK_ANIM_TIMEOUT = 3.0f;
        private const float DEATH_PARTICLE_TIMEOUT = 5.0f;

        /// <summary>
        /// When true, both wait loops in PlayAttackAnimCoroutine end at once; the coroutine sets it
        /// back to false when it finishes.
        /// </summary>
        public bool attackAnimReturnControl = false;
        public bool neurospecial;
        /// <summary>
        /// Marks a view that has already exploded, so later explosions nearby skip it and the chain
        /// cannot revisit it.
        /// </summary>
        public bool hasNeuroApplied;
        /// <summary>
        /// The curse particles stay alive while this is above zero and the unit is alive.
        /// </summary>
        public int stunnedTurnsLeft;

        /// <summary>
        /// The coroutine first decides whether the shot is critical, then builds an injected effect
        /// controller. It fires one of three triggers and waits in two phases, first for an attack
        /// state to begin and then for it to end. Afterwards it waits for the effects and tears the
        /// controller down. attackComponent is expected to be an AttackComponentModel, since
        /// nrOfSalvos is read through that cast. A negative attackIndex or a counter-attack sets
        /// the last Init flag.
        /// </summary>
        public IEnumerator PlayAttackAnimCoroutine(ActionComponentModel attackComponent, TileModel targetTile, List<AffectedTarget> affectedTargets, List<TileModel> affectedTiles, List<GamePieceView> affectedTargetViews, Action<bool> attackImpactCallback = null, int attackIndex = 1, bool hasCounterAttack = false)
        {
            UnitAttackSettingsVO effectSettings = prefabSettings.attackSettings;

            bool isEffectiveShot = false;
            // Only the first affected target decides the critical look; one positive trait is
            // enough.
            if (affectedTargets.Count > 0 && affectedTargets[0].targetUnit != null)
            {
                AttackTraitStats attackTraitStats = unitTraitService.GetAttackTraitStats(attackComponent.associatedUnit, affectedTargets[0].targetUnit);
                isEffectiveShot = attackTraitStats.numPositive > 0;
            }

            // Added to the model only for the length of this attack and destroyed at the end of
            // the coroutine.
            UnitAttackEffectController effectController = modelGameObject.AddComponent<UnitAttackEffectController>();
            // As a rule dont use gameObject.AddComponent so that we can dependency inject: see https://thestrangeioc.github.io/strangeioc/advanced-reference/injection-binder/
            // but an exception is made here as we are adding an empty effect controller to be used for the duration of the animation only
            injectionBinder.injector.Inject(effectController);

            // The target lists are copied into arrays, so later changes to the lists do not reach
            // the controller.
            effectController.Init(this, attackComponent as AttackComponentModel, effectSettings, targetTile, affectedTargets.ToArray(), affectedTargetViews.ToArray(), hasCounterAttack || attackIndex < 0);

            if (attackImpactCallback != null)
            {
                effectController.onImpactSignal.AddListener(attackImpactCallback);
            }
            AttackComponentModel attackComp = attackComponent as AttackComponentModel;
            // The salvo indicator shows only for multi-salvo attacks with a positive index; for
            // example, 3 salvos at index 2 shows it.
            if (attackComp.nrOfSalvos > 1 && attackIndex > 0)
            {
                unitIndicatorsService.ShowSalvoIndicator(attackComponent.associatedUnit, attackIndex);
            }
            if (animator != null)
            {
                // Charging takes priority over the critical trigger, and the critical trigger over
                // the plain one.
                animator.SetTrigger(associatedUnit.charging ? "on_charge_attack" :
                                     isEffectiveShot ? "on_attack_critical" :
                                                        "on_attack");
            }

            // This start time drives the 3 s timeout. If no attack state appears within it, the
            // error is logged, hasTimedOut ends this loop, and the second loop is skipped
            // entirely.
            float timeForStartingAnim = Time.time;

            //first check if attack animation has actually started, and that it didnt time out, or it's an actual melee attack
            bool hasTimedOut = false;
            while (animator != null && !(animator.GetCurrentAnimatorStateInfo(0).IsName("attack") ||
                                         animator.GetCurrentAnimatorStateInfo(0).IsName("attack_critical") ||
                                         animator.GetCurrentAnimatorStateInfo(0).IsName("charge_attack") ||
                                         hasTimedOut ||
                                         attackAnimReturnControl))
            {
                yield return null;
                if (Time.time - timeForStartingAnim > ATTACK_ANIM_TIMEOUT)
                {
                    hasTimedOut = true;
                    Logger.Error($"Attack animation timed out: {associatedUnit.id}");
                }
            }

            // Runs for as long as the animator stays in one of the three attack states, unless
            // control is handed back early.
            while (animator != null && (animator.GetCurrentAnimatorStateInfo(0).IsName("attack") ||
                                        animator.GetCurrentAnimatorStateInfo(0).IsName("attack_critical") ||
                                        animator.GetCurrentAnimatorStateInfo(0).IsName("charge_attack")) &&
                                        !hasTimedOut &&
                                        !attackAnimReturnControl)
            {
                yield return null;
            }

            //if animation ended control is returned (i.e. animation finished playing)

            //notify fx controller that animation has 'ended'
            effectController.OnAnimEnded();

            //wait for effects to finish playing - effects that are called at the end of the animation (i.e. charged) will not be shown otherwise
            yield return StartCoroutine(effectController.WaitForEffectsToComplete());


            // The caller's listener is detached before the controller is destroyed.
            if (attackImpactCallback != null)
            {
                effectController.onImpactSignal.RemoveListener(attackImpactCallback);
            }
            attackAnimReturnControl = false;
            // Clears the charge flag so that the next attack does not start in the charging state.
            if (animator)
            {
                animator.SetBool("is_charging", false);
            }

            // Removes the controller right away rather than at the end of the frame.
            DestroyImmediate(effectController);
        }

        /// <summary>
        /// Updates the indicators and dispatches the damage signal first. A new health of zero or
        /// less hands off to the destroyed coroutine and stops, which skips the damaged-effect
        /// update and the damaged clip.
        /// </summary>
        public override IEnumerator PlayDamagedAnimCoroutine(int newHealth, int damage, bool isUnCountered, float delay = 0)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            if (isUnCountered)
                unitIndicatorsService.ShowEffectiveAttackAwesome(associatedUnit);
            StartCoroutine(unitIndicatorsService.UpdateAllIndicatorsForUnit(associatedUnit, newHealth));
            unitDamagedSignal.Dispatch(associatedUnit.uid, newHealth);
            unitIndicatorsService.ShowDamageInfo(associatedUnit, damage, false, isUnCountered);

            if (newHealth <= 0)
            {
                StartCoroutine(PlayDestroyedAnimCoroutine(isUnCountered));
                yield break;
            }
            if (unitEffectView != null)
            {
                // The damaged effects get the remaining health fraction; for example, 30 of 120 hp
                // gives 0.25.
                unitEffectView.UpdateDamagedEffects((float)newHealth / associatedUnit.hpMax);
            }

            // Uncountered hits use the effective damaged state, matching the awesome indicator
            // shown above.
            string damagedStateName = isUnCountered ? "damaged_effective" : "damaged";

            //play damaged clip
            if (animator != null)
            {
                // Plays from normalized time 0, so the clip restarts even if the animator is
                // already in that state.
                animator.Play(damagedStateName, 0, 0);
            }

            //wait until animation has started
            while (animator != null && !animator.GetCurrentAnimatorStateInfo(0).IsName(damagedStateName))
            {
                yield return null;
            }
            //wait until damaged animation ended
            while (animator != null && animator.GetCurrentAnimatorStateInfo(0).IsName(damagedStateName))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Plays a particle effect on a unit when their turn begins.
        /// </summary>
        public void PlayStartTurnEffect()
        {
            if (startTurnEffectPrefab != null)
            {
                var particles = SpawnParticlesOnUnit(startTurnEffectPrefab);
                StartCoroutine(DestroyParticlesWhenDone(particles));
            }
        }

        public void PlayHealEffect()
        {
            if (healEffectPrefab != null)
            {
                var particles = SpawnParticlesOnUnit(healEffectPrefab);
                StartCoroutine(DestroyParticlesWhenDone(particles));
            }
        }

        /// <summary>
        /// The curse particles are parented to the unit so they follow it. Their local rotation is
        /// read before parenting and written back afterwards, and their lifetime is tied to the
        /// stun.
        /// </summary>
        public void PlayNeuroEffect()
        {
            if (neuromancerCurseEffectPrefab != null)
            {
                var particles = SpawnParticlesOnUnit(neuromancerCurseEffectPrefab);
                var rot = particles.transform.localRotation;
                GameObjectUtil.AddChild(transform, particles);
                particles.transform.localRotation = rot;
                StartCoroutine(DestroyNeuroParticlesWhenDone(particles));
            }
        }

        /// <summary>
        /// Parented to the unit like the curse, but without restoring the rotation, and destroyed
        /// as soon as the particles finish.
        /// </summary>
        public void PlayNeuroExplosionEffect()
        {
            if (neuromancerExplosionEffectPrefab != null)
            {
                var particles = SpawnParticlesOnUnit(neuromancerExplosionEffectPrefab);
                GameObjectUtil.AddChild(transform, particles);
                StartCoroutine(DestroyParticlesWhenDone(particles));
            }
        }

        /// <summary>
        /// Polls every frame and destroys the particle object once the system is no longer alive.
        /// </summary>
        private IEnumerator DestroyParticlesWhenDone(ParticleSystem particles)
        {
            while (particles.IsAlive())
            {
                yield return null;
            }

            Destroy(particles.gameObject);
        }

        /// <summary>
        /// Also ends early when the stun runs out or the unit dies, so the curse is removed with
        /// the stun.
        /// </summary>
        private IEnumerator DestroyNeuroParticlesWhenDone(ParticleSystem particles)
        {
            while (particles.IsAlive() && stunnedTurnsLeft > 0 && associatedUnit.isAlive)
            {
                yield return null;
            }

            Destroy(particles.gameObject);
        }

        /// <summary>
        /// The path must name a prefab under Resources that has a ParticleSystem at its root.
        /// </summary>
        public void SpawnParticlesOnUnit(string path)
        {
            ParticleSystem particles = SpawnParticlesOnUnit(Resources.Load(path) as GameObject);
            StartCoroutine(DestroyParticlesWhenDone(particles));
        }

        /// <summary>
        /// The instance goes under the match effects root at the unit's current world position, so
        /// it stays where it was spawned unless it is reparented afterwards. The local variable
        /// hides this view's own gameObject.
        /// </summary>
        private ParticleSystem SpawnParticlesOnUnit(GameObject prefab)
        {
            // Create a new particle gameObject at the location of the unit
            GameObject gameObject = Instantiate(prefab);
            ParticleSystem particles = gameObject.GetComponent<ParticleSystem>();
            gameObject.transform.parent = MatchSceneRoot.instance.matchEffectsParent;
            gameObject.transform.position = transform.position;
            particles.Play();
            return particles;
        }

        /// <summary>
        /// The sequence runs in this order: an optional delay, the neuromancer explosion, the
        /// destroyed trigger, hiding the indicator and effects, the death effect, the shader
        /// switch, waiting for the clip to approach its end, the fadeout, waiting for the
        /// particles, and finally the destroyed signal.
        /// </summary>
        public override IEnumerator PlayDestroyedAnimCoroutine(bool isEffectiveDamage = false, float delay = 0)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            UnitMovementView unitMovementView;
            // A value of -1 or 0 means no explosion. More makes this unit's death damage the
            // units on the four orthogonal neighbour tiles.
            if (neuromancerDeathDamage > 0)
            {
                // hasNeuroApplied is set before the scan, so neighbours that explode later skip
                // this unit.
                PlayNeuroExplosionEffect();
                hasNeuroApplied = true;
                var pos = gridService.WorldToTile(this.gameObject.transform.position);
                // The four orthogonal tiles around the unit's current tile.
                var neighs = new Point2[]{pos + Point2.north, pos + Point2.south, pos + Point2.east, pos + Point2.west};
                // For each neighbour tile, every unit object is checked. A grid distance below 1
                // means the object stands on that tile.
                for(int i = 0; i < 4; i++)
                {
                    foreach(GameObject go in unitGameObjectService.GetAllGameObjects())
                    {
                        if(Point2.GridDistance(neighs[i],
                        gridService.WorldToTile(go.transform.position)) < 1)
                        {
                            var uv = go.GetComponent<UnitView>();

                            var unit = uv.associatedUnit;

                            // Only units of the same owner that have not yet exploded are
                            // affected; enemies and units already hit are skipped. A view without
                            // a model also passes through.
                            if (unit != null && (unit.owner != this.associatedUnit.owner || uv.hasNeuroApplied))
                            {
                                continue;
                            }

                            // The neighbour inherits the damage value and one turn of stun, so its
                            // own death will explode in turn.
                            uv.neuromancerDeathDamage = this.neuromancerDeathDamage;
                            uv.stunnedTurnsLeft = 1;

                            // Living neighbours get the curse. Armor with charges left absorbs the
                            // hit: the shield break shows and the view's charges are set from the
                            // model's. Without charges, the damage animation plays after 0.5 s
                            // with the model's current hp.
                            if (unit != null && unit.hp > 0)
                            { 
                                uv.PlayNeuroEffect();
                                var uvArmor = uv.GetComponentInChildren<ArmorComponentVisual>();
                                var armorComp = unit.GetComponent<ArmorComponentModel>();

                                bool hasRechargeArmor = false;
                                if (uvArmor != null && uvArmor.armorCharges > 0)
                                {
                                    hasRechargeArmor = armorComp.hasRecharge;
                                    unitIndicatorsService.ShowShieldBreak(unit, hasRechargeArmor);
                                    uvArmor.SetArmorCharges(armorComp.armorCharges);
                                }
                                else
                                {
                                    uv.PlayDamagedAnim(unit.hp, this.neuromancerDeathDamage, false, 0.5f);
                                }
                            }
                            else
                            {
                                // A neighbour without a model or with no hp left gets the damage
                                // animation with 0 as its new health.
                                uv.PlayDamagedAnim(0, this.neuromancerDeathDamage, false, 0.5f);
                            }
                        }
                    }
                }
                // units in neuromancerDeathResults must have their destruction called only once,
                // so the pending result for this unit is played here and removed from the helper service
                var helperService = BattleCoreInjections.singletons.destroyUnitHelperService as DestroyUnitHelperService;
                // Null when no pending result exists for this uid, in which case nothing is
                // played.
                var destroyResult = helperService.neuromancerDeathResults.Find(r=>r.unit.uid == associatedUnitId);
                if(destroyResult != null)
                {
                    destroyUnitHelperService.PlayWithoutAnim(destroyResult);
                    helperService.neuromancerDeathResults.Remove(destroyResult);
                }
            }


            if (animator != null)
            {
                animator.SetTrigger(isEffectiveDamage ? "on_destroyed_critical" : "on_destroyed");
            }

            // Hidden first so the indicator does not stay visible over the fading body.
            unitIndicator.SetUnitIndicatorVisible(false);

            // turn off all powerup/status effects
            if (unitEffectView != null)
            {
                unitEffectView.StopAllEffects();
            }

            unitMovementView = GetComponent<UnitMovementView>();

            // The idle effect handle of the movement view is stopped so it does not keep playing
            // over the death.
            if (unitMovementView != null && unitMovementView.idleFxHandle != null)
            {
                unitMovementView.idleFxHandle.Stop();
            }

            // CreateFxInfo may return null; a handle is made only when it does not, and the
            // particle wait below is skipped without one.
            FxInfo deathFxInfo = fxService.CreateFxInfo(prefabSettings.deathSettings.deathFX, null, false);
            FxHandle deathFxHandle = null;
            // The cutoff check below measures from this moment, so the fadeout time also counts
            // toward the cutoff.
            float timeDeathParticlesStart = Time.time;
            if (deathFxInfo != null)
            {
                 deathFxHandle = fxService.CreateFxHandle(deathFxInfo, true, MatchSceneRoot.instance.matchEffectsParent, transform.position);
            }

            foreach (var renderer in prefabSettings.visualSettings.shadowMeshRenderers)
            {
                renderer.shadowCastingMode = ShadowCastingMode.Off;
            }

            // The alpha-blend shader on the transparent render queue lets the fadeout show through
            // the parts.
            var unitAlphaBlendShader = shaderLibrary.GetShader("SuperSenso/Senso_Units_AlphaBlend");
            foreach (var partInfo in prefabSettings.visualSettings.visualParts)
            {
                partInfo.material.shader = unitAlphaBlendShader;
                partInfo.material.renderQueue = 3000;
            }

            //wait until death animation has started
            while (animator != null && !(animator.GetCurrentAnimatorStateInfo(0).IsName("destroyed") || animator.GetCurrentAnimatorStateInfo(0).IsName("destroyed_critical")))
            {
                yield return null;
            }

            // Example: with a 2.0 s clip and the default 0.5 s delay, the fade starts at 0.75
            // normalized time. A delay at or above the clip length gives a value of 0 or less, so
            // the fade starts at once.
            float lengthOfDeathAnim = animator.GetCurrentAnimatorStateInfo(0).length;
            float normalizedTimeToWaitFor = (lengthOfDeathAnim - unitDeathFadeoutDelay) / lengthOfDeathAnim;


            //wait while death animation is in progress until reaching normalizedTimeToWaitFor
            while (animator != null && (animator.GetCurrentAnimatorStateInfo(0).IsName("destroyed") || animator.GetCurrentAnimatorStateInfo(0).IsName("destroyed_critical")) &&
                   animator.GetCurrentAnimatorStateInfo(0).normalizedTime < normalizedTimeToWaitFor)
            {
                yield return null;
            }

            //start the fadeout
            var fadeoutCoroutine = StartCoroutine(visualStateView.DeathFadeOutCoroutine(dropShadow, unitDeathFadeoutSpeed));

            // The coroutine does not continue until the fadeout has finished.
            yield return fadeoutCoroutine;

            // Wait until the particles are done playing, with a timeout condition
            if (deathFxHandle != null)
            {
                float timeForStartingParticleWait = Time.time;
                while (deathFxHandle.IsPlaying())
                {
                    yield return null;
                    if (Time.time - timeForStartingParticleWait > DEATH_PARTICLE_TIMEOUT)
                    {
                        Logger.Warn($"Death particle timeout, check their duration: {gameObject.name}, {deathFxHandle.rootEffect.name}");
                        break;
                    }
                    if (prefabSettings.deathSettings.deathFxCutoffTime > 0.01f && Time.time - timeDeathParticlesStart > prefabSettings.deathSettings.deathFxCutoffTime)
                    {
                        break;
                    }
                }
                fxService.DestroyFxHandle(deathFxHandle);
            }

            unitDestroyedSignal.Dispatch(associatedUnit);
        }

        /// <summary>
        /// LookAt turns the unit instantly only so the target rotation can be read; the unit is
        /// then lerped there from its start rotation. The duration scales with 1 − |dot|, so the
        /// same rotation gives 0 and skips the loop. For example, a dot of 0.8 gives 0.2 × 0.2 =
        /// 0.04 s. The absolute value is taken because q and −q are the same rotation.
        /// </summary>
        public IEnumerator FaceTowards(Vector3 position, float maxDuration = 0.2f)
        {
            //Skip if we want to look at our current position to prevent lookat glitching
            if ((position - transform.position).magnitude < 0.1f)
            {
                yield break;
            }
            
            var startRotation = transform.localRotation;

            transform.LookAt(position, Vector3.up);
            
            var targetRotation = transform.localRotation;

            var diff = Mathf.Abs(Quaternion.Dot(startRotation, targetRotation));
            var timeElapsed = 0f;
            var duration = Mathf.Clamp01(1f - diff) * maxDuration;
            while (timeElapsed < duration)
            {
                var u = timeElapsed / duration;
                transform.localRotation = Quaternion.Lerp(startRotation, targetRotation, u);
                timeElapsed += Time.deltaTime;
                yield return null;
            }
            
            // Snaps to the exact target, because the loop stops one frame short of u = 1.
            transform.localRotation = targetRotation;
        }


        public IEnumerator FaceTowards(TileModel tileToFace, float maxDuration = 0.2f)
        {
            var position = gridService.TileToWorld(tileToFace.position);
            yield return FaceTowards(position, maxDuration);
        }

        public void FaceTowardsPosition(Vector3 position)
        {
            this.transform.LookAt(position, Vector3.up);
        }

        /// <summary>
        /// A player at index 0 faces along the parent's right axis; every other index, including −1
        /// when the owner is not found, faces the opposite way. The yaw difference gets an offset
        /// of 33 or −33 degrees. For example, a unit yaw of 90 and a target yaw of 0 at index 0
        /// give −90 + 33 = −57 degrees around the unit's own up axis.
        /// </summary>
        public void FaceTeamDirection()
        {
            var playersOrder = currentMatchService.currentMatch.state.playerStates.IndexOf(associatedUnit.owner);
            var playerFacingDirection = (playersOrder == 0) ? this.transform.parent.right : -this.transform.parent.right;
            var unitRotation = Quaternion.LookRotation(this.transform.forward);
            var playerRotation = Quaternion.LookRotation(playerFacingDirection);
            var rotationDifference = playerRotation.eulerAngles.y - unitRotation.eulerAngles.y;
            rotationDifference += playersOrder == 0 ? 33 : -33;
            this.transform.RotateAround(this.transform.position, this.transform.up, rotationDifference);
        }

        public void SetPosition(TileModel tile)
        {
            // The movement type flag is passed to the grid conversion together with the tile
            // position.
            this.transform.position = gridService.TileToWorld(tile.position, associatedUnit.movementTypeFlag);
        }

        /// <summary>
        /// Indicator visibility follows this component's enabled state. Before Init the indicator
        /// is null and nothing happens.
        /// </summary>
        private void OnEnable()
        {
            ShowIndicators();
        }

        private void OnDisable()
        {
            HideIndicators();
        }

        /// <summary>
        /// The flag, the animator, the part renderers, the shadow meshes, the drop shadow and the
        /// indicator all change. The game object itself stays active, so coroutines keep running
        /// while the unit is hidden.
        /// </summary>
        public void SetVisibility(bool visible)
        {
            isVisible = visible;

            if (animator != null && animator.GetAnimator() != null)
            {
                animator.GetAnimator().enabled = visible;
            }

            foreach (var partInfo in prefabSettings.visualSettings.visualParts)
            {
                if (partInfo.transform != null && partInfo.transform.GetComponent<Renderer>() != null)
                {
                    partInfo.transform.GetComponent<Renderer>().enabled = visible;
                }
            }
            foreach (var renderer in prefabSettings.visualSettings.shadowMeshRenderers)
            {
                if (renderer != null)
                {
                    renderer.enabled = visible;
                }
            }

            if (dropShadow != null)
            {
                dropShadow.SetActive(visible);
            }

            if (unitIndicator != null)
            {
                unitIndicator.SetUnitIndicatorVisible(visible);
            }
        }

        private void ShowIndicators()
        {
            if (unitIndicator != null)
            {
                unitIndicator.SetUnitIndicatorVisible(true);
            }
        }

        private void HideIndicators()
        {
            if (unitIndicator != null)
            {
                unitIndicator.SetUnitIndicatorVisible(false);
            }
        }

        /// <summary>
        /// Only parts with their own animator swap between the frozen and status controllers.
        /// Rebind resets animator parameters, so the selection and aura flags are read before the
        /// swap and written back after it.
        /// </summary>
        public void SetFrozenState(bool active)
        {
            if (!isInitialized)
            {
                return;
            }
            foreach (var partInfo in prefabSettings.visualSettings.visualParts)
            {
                //need special care for units that dont have unique animator (Only top level model gets one)
                if (partInfo.animator == null)
                {
                    continue;
                }

                bool canSelect = partInfo.animator.GetBool("is_selected");
                bool inAura = partInfo.animator.GetBool("is_in_aura");

                if (active)
                {
                    partInfo.animator.runtimeAnimatorController = frozenStatusAnimController;
                }
                else
                {
                    partInfo.animator.runtimeAnimatorController = statusAnimController;
                }

                //we need to rebind to set varying state
                partInfo.animator.Rebind();

                partInfo.animator.SetBool("is_in_aura", inAura);
                partInfo.animator.SetBool("is_selected", canSelect);
            }
        }

        public void SetDropShadowTransparancy(float transparancy)
        {
            if (dropShadowMat != null)
            {
                // The drop shadow shader reads its fade amount from _Visibility.
                dropShadowMat.SetFloat("_Visibility", transparancy);
            }
        }

        public void SetDropShadowEnabled(bool enabled)
        {
            if (dropShadow != null)
            {
                dropShadow.gameObject.SetActive(enabled);
            }
        }

        /// <summary>
        /// Entering entrenchment also applies the inactive look; leaving it does not undo that
        /// look.
        /// </summary>
        public void SetEntrenchedState(bool entrenched)
        {
            if (animator != null && animator.animator != null)
            {
                animator.SetBool("is_entrenched", entrenched);
            }

            if (entrenched)
            {
                this.SetInactiveState(true);
            }
        }

        /// <summary>
        /// Hologram mode hides the health bar and the drop shadow, sets the animator speed to zero
        /// and uses the unlit shader on the transparent queue. Turning it off restores speed 1, the
        /// unit shader and the opaque queue 2000. Init must have run first.
        /// </summary>
        public void SetHologramState(bool enabled)
        {
            unitIndicator.healthBar.gameObject.SetActive(!enabled);

            animator.animator.speed = enabled ? 0.0f : 1.0f;

            visualStateView.SetHologramState(enabled);

            var unitUnlitShader = shaderLibrary.GetShader("SuperSenso/Senso_Units_Unlit");
            var unitShader = shaderLibrary.GetShader("SuperSenso/Senso_Units");

            SetDropShadowEnabled(!enabled);

            foreach (var partInfo in prefabSettings.visualSettings.visualParts)
            {
                if (enabled)
                {
                    partInfo.material.shader = unitUnlitShader;
                    partInfo.material.renderQueue = 3000; //alpha blend render queue - we have our own sorting system
                }
                else
                {
                    partInfo.material.shader = unitShader;
                    partInfo.material.renderQueue = 2000;
                }
            }
        }

        #region Inactive state coroutine functions
        /// <summary>
        /// Both calls start a coroutine, so the look changes only after the unit has settled into
        /// idle.
        /// </summary>
        public void SetInactiveState(bool enabled)
        {
            // If we have multiple players sharing a computer, turning off the unit as inactive when the end of their turn happens will lead to a broken state
            if (associatedUnit.owner != matchPlayers.localPlayer)
            {
                return;
            }
            StartCoroutine(WaitUntilIdle(enabled));
        }
        /// <summary>
        /// It waits 0.1 s, then until the idle state is playing or the unit is entrenched, then
        /// another 0.5 s, before setting saturation on every part. Inactive parts get −0.5; active
        /// parts get the tweaker's UnitSaturation minus 0.5, so 1.0 gives 0.5. Overlapping calls
        /// each apply their value in turn, and the last one to finish wins.
        /// </summary>
        IEnumerator WaitUntilIdle(bool enabled)
        {
            yield return new WaitForSeconds(0.1f);
            //during the attack anims of some units will not play if the unit becomes inactive,
            //so need to workaround this by waiting until the idle anim actually plays before applying the inactive state

            while (animator != null && (!animator.GetCurrentAnimatorStateInfo(0).IsName("idle") && !animator.GetBool("is_entrenched")))
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);
            if (hsbcTweaker == null)
            {
                hsbcTweaker = UnityEngine.Object.FindObjectOfType<HSBCTweaker>();
            }
            foreach (var partInfo in prefabSettings.visualSettings.visualParts)
            {
                partInfo.material.SetFloat("_SaturationUnits", enabled ? -0.5f : hsbcTweaker.UnitSaturation - 0.5f);
            }
        }
            #endregion
    }
}
