/*
 * Coordinates the visuals and damage of one unit attack. Init sets the effective-attack and
 * kill-shot flags from the first target, spawns one AttackEffectView per spawn locator, totals the
 * hits it expects and subscribes to the attacker's animation event signals. Charge starts every
 * effect; each Emit and each Hit advances to the next effect by its own index. Stop stops all
 * effects and starts a coroutine that, once every effect has destroyed itself, applies any hits
 * still missing. Each damage call moves the targets' health views part of the way toward their
 * final health. OnDestroy removes the listeners.
 */
using System;
using System.Collections;
using System.Linq;
using RalveZa.AttackEffects;
using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;

namespace RalveZa {
    public class UnitAttackEffectController : MonoBehaviour {
        private static Transform matchEffectsParent;

        [Inject(GameSceneInjection.INJECTION_BINDER)]
        public ICrossContextInjectionBinder injectionBinder { get; set; }

        [Inject]
        public ICombatCalculations combatCalculations { get; set; }

        [Inject]
        public IUnitTraitService unitTraitService { get; set; }

        [Inject]
        public IFxService fxService { get; set; }

        /// <summary>
        /// Dispatched once per damage call; the argument is true only on the final expected hit.
        /// </summary>
        public Signal<bool> onImpactSignal = new Signal<bool>();

        private UnitView attackerView;
        private AttackComponentModel attackComponentModel;

        private TileModel targetTile;
        private AffectedTarget[] affectedTargets;
        private GamePieceView[] targetGamePieces;

        private UnitAttackSettingsVO effectSettings;
        private AttackEffectType effectType;
        private bool isEffectiveAttack;
        private bool isKillShot;
        /// <summary>
        /// Entries that failed to create are removed in Init; an entry later reads as null once its
        /// effect has destroyed itself.
        /// </summary>
        private AttackEffectView[] spawnedEffects;

        /// <summary>
        /// Keeps OnAnimEnded from running the stop handling a second time after a real Stop event.
        /// </summary>
        private bool stopEventHasTriggered;

        // Amount of times the damage has been applied to all targets
        private int totalNumberOfHits;
        /// <summary>
        /// Counts damage calls so far, compared against totalNumberOfHits.
        /// </summary>
        private int numHitsCompleted;
        /// <summary>
        /// Counts handled Emit events; WaitForAllSpawnsToComplete compares it with
        /// spawnedEffects.Length.
        /// </summary>
        private int numSpawnsCompleted;

        // How many effects have been spawned/impacted
        private int nextEmitIndex;
        /// <summary>
        /// nextEmitIndex and nextHitIndex index spawnedEffects independently, so the k-th Emit
        /// starts effect k and the k-th Hit impacts effect k.
        /// </summary>
        private int nextHitIndex;

        private FxInfo attackFxInfo;
        /// <summary>
        /// Overwritten for each created effect, so only the last handle is kept.
        /// </summary>
        private FxHandle attackFxHandle;

        public void Init(UnitView attacker, AttackComponentModel attackComponentModel, UnitAttackSettingsVO effectSettings, TileModel targetTile, AffectedTarget[] targets, GamePieceView[] targetGamePieces, bool hasCounterAttack) {
            this.attackerView = attacker;
            this.attackComponentModel = attackComponentModel;
            this.targetTile = targetTile;
            this.affectedTargets = targets;
            this.targetGamePieces = targetGamePieces;
            this.effectSettings = effectSettings;

            // If this is null, CreateEffectInstance returns null for every locator and no effects
            // are spawned.
            attackFxInfo = fxService.CreateFxInfo(effectSettings.attackFX);

            // We just calc this once, as any change in positives/negatives should be within one attack sequence.
            isEffectiveAttack = false;
            // Both flags consider only the first target.
            if (affectedTargets.Count() > 0 && affectedTargets[0].targetUnit != null)
            {
                AttackTraitStats traitStats = unitTraitService.GetAttackTraitStats(attackComponentModel.associatedUnit, affectedTargets[0].targetUnit);
                isEffectiveAttack = traitStats.numPositive > 0;

                // Without a counter attack against a unit, also play the effective attack fx
                if (!affectedTargets[0].targetUnit.isBuilding)
                {
                    // With zero positive traits, a non-building target that has no counter attack
                    // still counts as effective.
                    isEffectiveAttack |= !hasCounterAttack;
                }
            }

            isKillShot = false;
            if (targets.Count() > 0 && targets[0] != null && targets[0].targetUnit != null)
            {
                // The target's hp is read at Init, so a target already at 0 or below marks the
                // attack as a kill shot.
                isKillShot = targets[0].targetUnit.hp <= 0;
            }


            var locators = FindLocators();
            // CreateEffectInstance also sets effectType as a side effect, so effectType reflects
            // the last effect created and must be set before the Melee check below.
            spawnedEffects = locators.Select(t => CreateEffectInstance(t)).Where(e => e != null).ToArray();

            // Each effect contributes its own hit count; e.g. two locators with 3 hits each expect
            // 6 damage calls. With no effect created the damage is still applied once, at the end.
            totalNumberOfHits = spawnedEffects.Length > 0 ? spawnedEffects.Select(e => e.numHits).Sum() : 1;

            // For Melee the summed effect hit counts are replaced by the configured meleeNumHits.
            if (effectType == AttackEffectType.Melee) {
                totalNumberOfHits = effectSettings.meleeNumHits;
            }

            var animEventSignals = attackerView.animationEventSignals;
            // These listeners are removed in OnDestroy.
            animEventSignals.onAttackEffectCharge.AddListener(OnAnimEventChargeTriggered);
            animEventSignals.onAttackEffectEmit.AddListener(OnAnimEventEmitTriggered);
            animEventSignals.onAttackEffectHit.AddListener(OnAnimEventHitTriggered);
            animEventSignals.onAttackEffectStop.AddListener(OnAnimEventStopTriggered);
            animEventSignals.onAttackReturnControl.AddListener(OnAnimEventReturnControlTriggered);


            if (GameProperties.attackEffectsDebugEnabled) {
                // For debugging effect - no anim speed settings for multi attack units
                Time.timeScale = 0.1f;
            }
        }

        private Transform[] FindLocators() {
            var locators = effectSettings.spawnLocators;

            // If no locators, use the unit transform
            if (locators.Length == 0) {
                Logger.Warn(gameObject.name + " has no attack locators. Using unit transform as locator.");
                // The attacker's own transform is used as the single locator, so one effect is
                // still spawned.
                return new Transform[] { attackerView.transform };
            }

            return locators;
        }

        private void OnDestroy() {
            if (attackerView != null) {
                var animEventSignals = attackerView.animationEventSignals;
                animEventSignals.onAttackEffectCharge.RemoveListener(OnAnimEventChargeTriggered);
                animEventSignals.onAttackEffectEmit.RemoveListener(OnAnimEventEmitTriggered);
                animEventSignals.onAttackEffectHit.RemoveListener(OnAnimEventHitTriggered);
                animEventSignals.onAttackEffectStop.RemoveListener(OnAnimEventStopTriggered);
                animEventSignals.onAttackReturnControl.RemoveListener(OnAnimEventReturnControlTriggered);
            }

            if (GameProperties.attackEffectsDebugEnabled) {
                // Set back to default time scale
                Time.timeScale = 1f;
            }
        }

        private AttackEffectView CreateEffectInstance(Transform locator) {
            if (attackFxInfo == null)
            {
                return null;
            }

            attackFxHandle = fxService.CreateFxHandle(attackFxInfo, false, MatchSceneRoot.instance.matchEffectsParent, Vector3.zero);

            if (attackFxHandle == null)
            {
                return null;
            }

            var component = attackFxHandle.gameObject.GetComponent<AttackEffectView>();

            // Injection happens before Init so the effect's injected services are available when
            // Init uses them.
            injectionBinder.injector.Inject(component);

            component.transform.parent = MatchSceneRoot.instance.matchEffectsParent;
            component.transform.position = new Vector3(40, 0, 0); // Move it off screen so we won't hit any area
            component.transform.localRotation = Quaternion.identity;

            component.Init(attackerView, attackComponentModel, targetTile, affectedTargets, targetGamePieces, locator, isEffectiveAttack, isKillShot);

            // Register callback
            component.onDamageEnemy.AddListener(OnDamage_ApplyDamageToAllTargets);
            effectType = component.effectType;

            return component;
        }

        /// <summary>
        /// Adds deltaTime each frame and stops after 4 seconds with an error. With no spawned
        /// effects it returns on the first check without yielding.
        /// </summary>
        public IEnumerator WaitForAllSpawnsToComplete() {
            var totalWaitTime = 0f;

            // Wait until all effects are spawned
            while (true) {
                totalWaitTime += Time.deltaTime;
                if (totalWaitTime > 4) {
                    Logger.Error("UnitAttackEffectController.WaitForAllSpawnsToComplete: still no spawns after threshold delay");
                    break;
                }

                if (numSpawnsCompleted >= spawnedEffects.Length) {
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Same 4-second limit as above; on timeout it logs each effect that is still alive,
        /// meaning it has not destroyed itself.
        /// </summary>
        public IEnumerator WaitForEffectsToComplete() {
            var totalWaitTime = 0f;

            // Wait until all impacts are completed
            while (true) {
                totalWaitTime += Time.deltaTime;
                if (totalWaitTime > 4) {
                    Logger.Error("UnitAttackEffectController.WaitForEffectsToComplete: still no impacts after threshold delay");
                    foreach (var spawnedEffect in spawnedEffects) {
                        if (spawnedEffect == null) {
                            continue;
                        }
                        Logger.Error("...spawnedEffect still alive: " + spawnedEffect.gameObject.name + " (probably means it didn't destroy itself after finishing)", spawnedEffect.gameObject);
                    }
                    break;
                }

                if (numHitsCompleted >= totalNumberOfHits) {
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Every effect is activated and starts charging together, unlike Emit and Hit, which
        /// advance one effect at a time.
        /// </summary>
        private void OnAnimEventChargeTriggered() {
            foreach (var effect in spawnedEffects) {
                if (!effect.gameObject.activeSelf) {
                    effect.gameObject.SetActive(true);
                }
                effect.StartCharging();
            }
        }

        private void OnAnimEventEmitTriggered() {
            // Emit events beyond the number of effects are ignored with a warning.
            if (nextEmitIndex >= spawnedEffects.Length) {
                Logger.Warn("Unit 'AttackEffectEmit' triggered, but there are no locators to spawn from: " + attackerView.gameObject.name);
                return;
            }
            var effect = spawnedEffects[nextEmitIndex];
            if (!effect.gameObject.activeSelf) {
                effect.gameObject.SetActive(true);
            }
            effect.StartEffect();
            numSpawnsCompleted++;
            nextEmitIndex++;
        }

        private void OnAnimEventHitTriggered() {
            if (nextHitIndex >= spawnedEffects.Length) {
                Logger.Warn("Unit 'AttackEffectHit' triggered, but can't find effect to play hit from (Possibly too many Hit events) " + attackerView.gameObject.name);
                return;
            }
            var effect = spawnedEffects[nextHitIndex];
            // Hit indexes separately from Emit, so a Hit impacts the effect at its own position in
            // order, whichever effects have been emitted.
            effect.TriggerImpact();
            nextHitIndex++;
        }

        private void OnAnimEventStopTriggered() {
            stopEventHasTriggered = true;
            foreach (var effect in spawnedEffects) {
                if (effect != null) {
                    effect.StopEffect();
                }
            }
            // Damage that the effects did not apply is filled in only after they have all
            // finished.
            StartCoroutine(EnsureDamageIsApplied());
        }

        private void OnAnimEventReturnControlTriggered() {
            attackerView.attackAnimReturnControl = true;
        }

        public void OnAnimEnded() {
            // Ensure full attack has been played before ending (in case attack anim ended early)
            foreach (var effect in spawnedEffects)
            {
                if (effect != null)
                {
                    effect.OnAnimEnded();
                }
            }

            // Runs the stop handling if the animation ended without a Stop event.
            if (!stopEventHasTriggered) {
                OnAnimEventStopTriggered();
            }
        }

        private IEnumerator EnsureDamageIsApplied() {
            // Wait until all effects have finished
            while (true) {
                // Polls each frame until every entry reads null, meaning each effect has destroyed
                // itself.
                var numEffectsStillAlive = spawnedEffects.Where(e => e != null).Count();
                if (numEffectsStillAlive == 0) {
                    break;
                }
                yield return null;
            }

            // patch up the rest of the unapplied hits
            while (numHitsCompleted < totalNumberOfHits) {
                OnDamage_ApplyDamageToAllTargets();
            }
        }

        private void OnDamage_ApplyDamageToAllTargets() {
            // Extra calls beyond the expected count are ignored, so late effect dispatches cannot
            // apply damage twice.
            if (numHitsCompleted >= totalNumberOfHits) {
                Logger.Warn("ApplyDamageToAllTargets has been called more often than the number of impacts expected.");
                return;
            }

            numHitsCompleted++;

            // Fraction of the attack applied so far; after hit 2 of 3 it is 0.667, so a target
            // going from 30 to 0 hp shows 10.
            var alpha = (float)numHitsCompleted / (float)totalNumberOfHits;

            onImpactSignal.Dispatch(numHitsCompleted == totalNumberOfHits);

            // Damage all the targets
            for (int i = 0; i < affectedTargets.Length; i++) {
                var target = affectedTargets[i];

                // We're going to interpolate the target hp views to get a partial damage effect
                int initialHealth = target.targetUnitInitialHealth;
                int finalHealth = target.targetUnitFinalHealth;
                int interpolatedHealth = Mathf.RoundToInt(Mathf.Lerp(initialHealth, finalHealth, alpha));

                // Targets are paired with game pieces by index; a target without a matching piece
                // gets no visual update.
                if (targetGamePieces.Length > i) {
                    var targetGamePiece = targetGamePieces[i];
                    var unitView = targetGamePiece as UnitView;

                    // Make unit face the attacking unit
                    if (unitView != null && numHitsCompleted == 1) {
                        // Only the first hit turns the defender toward the attacker.
                        StartCoroutine(unitView.FaceTowards(attackerView.transform.position));
                    }


                    // The damage number appears only on the final hit and shows the full health
                    // difference; earlier hits pass 0.
                    var damageToShow = numHitsCompleted >= totalNumberOfHits ? initialHealth - finalHealth : 0;

                    UnitView defenderUnitView = targetGamePiece as UnitView;

                    // Neurospecials are applied upon attack and not after the last ability impact
                    if (attackerView.neurospecial && defenderUnitView != null) {
                        defenderUnitView.neuromancerDeathDamage = attackComponentModel.associatedUnit.neurospecialExplosionDamage;
                        defenderUnitView.stunnedTurnsLeft = 1;
                        defenderUnitView.PlayNeuroEffect();
                    }

                    targetGamePiece.PlayDamagedAnim(interpolatedHealth, damageToShow, isEffectiveAttack);
                }
            }
        }
    }
}
