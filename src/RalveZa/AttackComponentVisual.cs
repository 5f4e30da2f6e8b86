/*
 * Plays the visuals for a resolved attack command. The attacker's movement plays first, then each
 * per-attack result in order, counterattacks by other units included, then post-attack hooks on
 * the commanding unit's component visuals. PlayCommandVisuals runs on the commanding unit and
 * hands each per-attack result to the AttackComponentVisual of that result's attacker. That
 * instance stores the result in per-attack fields, which PlayAttackAnimations,
 * AttackImpactCallback and the kill celebration read later. Damage signals, shield breaks, destroy
 * visuals and HQ health bars are handled when the animation reports its final impact; per-target
 * hooks, healing numbers and kill celebrations follow. Music is lowered for the attack, then
 * restored, and a combat-phase trigger event is dispatched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
    public class AttackComponentVisual : ComponentVisual
    {

        //Temporary solution until Bundles are in place for sound effects
        private static AudioInfoVO audioInfo;

        [Inject]
        public IGameObjectService<UnitModel> unitGameObjectService {get;set;}

        [Inject]
        public IGameObjectService<BuildingModel> buidlingGameObjectService {get;set;}

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public IMatchCameraService matchCameraService { get; set; }

        [Inject]
        public IDestroyUnitVisualHelperService destroyUnitHelperService { get; set; }

        [Inject]
        public GenericEnumTriggerEventSignal genericEnumTriggerEventSignal { get; set; }

        [Inject]
        public IUnitIndicatorsService unitIndicatorsService { get; set; }

        [Inject]
        public UnitAttackedUnitSignal unitAttackedUnitSignal { get; set; }

        [Inject]
        public IMatchHudService matchHudService { get; set; }

        [Inject]
        public IGameObjectService<UnitModel> unitViewService { get; set; }
    
    	public override ComponentType GetComponentType()
    	{
    	    return ComponentType.ATTACK;
    	}

        /// <summary>
        /// Entry point for a whole attack command, run on the commanding unit. Movement visuals are
        /// awaited first, so attacks start from the final position. Each per-attack visual is
        /// awaited in turn, while the pre-attack and post-attack hooks are started as separate
        /// coroutines and not awaited.
        /// </summary>
        public IEnumerator PlayCommandVisuals(AttackUnitCommandResult commandResult, PlayerCommandExecutionMode visualMode, AttackUnitVisualPlayerCommand command)
        {
            var movementComponent = unitView.GetVisualComponent<MovementComponentVisual>();
            yield return movementComponent.PlayMovePartCommandVisuals(commandResult, visualMode, command);

            foreach (var move in commandResult.moveComponentResults) 
            {
                ICommandComponentVisual component;
                // Hooks are looked up on the commanding unit's view by component type; a missing
                // handler is only logged, and the loop moves on to the next result.
                if (unitView.commandComponentVisualDictionary.TryGetValue(move.componentType, out component))
                {
                    // Started as its own coroutine, so these hooks run alongside the attack
                    // visuals that follow.
                    StartCoroutine(component.OnPostMovePreAttack(move));
                }
                else
                {
                    Logger.Error("Missing CombatComponent to handle result for (OnPostMovePreAttack): " + move.componentType.id);
                }
            }

            // A counterattack is assumed whenever the attacker changes between consecutive
            // per-attack results: attackers A, A, B give true, while A, A give false.
            var hasCounterAttack = false;
            UnitModel currentAttacker = null;
            foreach (var attackPerUnit in commandResult.attackUnitCommandPerAttackResult) 
            {
                if (currentAttacker != null && currentAttacker.uid != attackPerUnit.attackerUnit.uid)
                {
                    hasCounterAttack = true;
                }
                currentAttacker = attackPerUnit.attackerUnit;
            }

            // attackIndex counts an attacker's consecutive attacks from 1, but drops to -1 when
            // the attacker changes and keeps counting from there. Attackers A, A, B, B, A get
            // indices 1, 2, -1, 0, -1.
            var attackIndex = 1;
            currentAttacker = null;
            foreach (var perAttackResult in commandResult.attackUnitCommandPerAttackResult)
            {
                var unitGo = unitViewService.GetGameObject(perAttackResult.attackerUnit, false);
                var attackerUnitView = unitGo.GetComponent<UnitView>();
                // Each result is played by the attacker's own AttackComponentVisual. The
                // per-attack fields set in PlayAttackCommandVisuals therefore belong to that
                // attacker's instance, not to the commanding unit's.
                var component = attackerUnitView.GetVisualComponent<AttackComponentVisual>();
                if (currentAttacker != null && currentAttacker.uid != perAttackResult.attackerUnit.uid)
                {
                    attackIndex = -1;
                }
                currentAttacker = perAttackResult.attackerUnit;
                yield return component.PlayAttackCommandVisuals(perAttackResult, visualMode, attackIndex, hasCounterAttack);
                attackIndex++;
            }
            
            foreach (var attack in commandResult.attackComponentResults) 
            {
                ICommandComponentVisual component;
                if (unitView.commandComponentVisualDictionary.TryGetValue(attack.componentType, out component))
                {
                    // These run on the commanding unit's view only after every per-attack visual
                    // has finished, and are not awaited.
                    StartCoroutine(component.OnPostAttack(attack));
                }
                else
                {
                    Logger.Error("Missing CombatComponent to handle result for (OnPostAttack): " + attack.componentType.id);
                }
            }
        }
        
        /// <summary>
        /// Copies one per-attack result into the instance fields that PlayAttackAnimations,
        /// AttackImpactCallback and the kill celebration read later. Each call overwrites them.
        /// </summary>
        private IEnumerator PlayAttackCommandVisuals(AttackUnitCommandPerAttackResult perAttackResult, PlayerCommandExecutionMode visualMode, int attackIndex, bool hasCounterAttack)
        {
            this.perAttackResult = perAttackResult;
            isPlayback = visualMode == PlayerCommandExecutionMode.Playback;
            isAoeAttack = perAttackResult.isAoeAttack;
            numTargets = perAttackResult.affectedTargets.Count;
            attackerUnit = perAttackResult.attackerUnit;
            attackerGameObject = unitGameObjectService.GetGameObject(attackerUnit, false);
            // The attacker view is resolved only once, then kept for later attacks on this
            // instance.
            if (attackerUnitView == null)
            {
                attackerUnitView = attackerGameObject.GetComponent<UnitView>();
            }

            // With no affected targets, only an AoE attack is animated, against an empty target
            // list and without the counterattack flag. A non-AoE attack with no targets plays
            // nothing.
            if ((numTargets == 0))
            {
                if (isAoeAttack)
                {
                    affectedTiles = perAttackResult.affectedTiles;
                    targetGamePieceViews = new List<GamePieceView>();
                    yield return StartCoroutine(PlayAttackAnimations(attackIndex));
                }
                yield break;
            }

            // Attacker health is measured across the whole attack: the initial value comes from
            // the first target entry and the final value from the last. For example, 8 before the
            // first hit and 11 after the last is later shown as +3.
            attackerHealth = perAttackResult.affectedTargets[perAttackResult.affectedTargets.Count - 1].attackerUnitFinalHealth;
            attackerInitialHealth = perAttackResult.affectedTargets[0].attackerUnitInitialHealth;

            targetGamePieceViews = new List<GamePieceView>();
            targetBuildingViews = new List<BuildingView>();
            targetUnitViews = new List<UnitView>();
            // Building targets are resolved through their building model and the building service,
            // other units through the unit service. Both kinds go into the shared game piece list
            // used for the animation and camera focus. Each also goes into a typed list, which the
            // impact and kill checks iterate.
            foreach (var target in perAttackResult.affectedTargets) {
                if (target.targetUnit.isBuilding)
                {
                    var targetUnitBuildingView = buidlingGameObjectService.GetGameObject(target.targetBuilding, false).GetComponent<BuildingView>();
                    targetGamePieceViews.Add(targetUnitBuildingView);
                    targetBuildingViews.Add(targetUnitBuildingView);
                }
                else
                {
                    var targetUnitView = unitGameObjectService.GetGameObject(target.targetUnit, false).GetComponent<UnitView>();
                    targetGamePieceViews.Add(targetUnitView);
                    targetUnitViews.Add(targetUnitView);
                }
            }

            // An AoE attack uses every tile the result lists, even tiles without a target. Any
            // other attack uses only the tiles of the targets it hit.
            if (isAoeAttack)
            {
                affectedTiles = perAttackResult.affectedTiles;
            }
            else
            {
                affectedTiles = perAttackResult.affectedTargets.Select(t => t.targetTile).ToList();
            }
            yield return StartCoroutine(PlayAttackAnimations(attackIndex, hasCounterAttack));
        }
        
        private bool isAoeAttack;
        private bool isPlayback;
        private int numTargets;
        private int attackerHealth;
        private int attackerInitialHealth;

        private List<UnitView> targetUnitViews;
        private List<BuildingView> targetBuildingViews;
        private List<GamePieceView> targetGamePieceViews;

        private UnitModel attackerUnit;
        private GameObject attackerGameObject;
        private UnitView attackerUnitView;

        //Fields that are updated per unit attack
        private List<TileModel> affectedTiles;
        private AttackUnitCommandPerAttackResult perAttackResult;
        private bool unitsCelebratingOnKill = false;
        
        /// <summary>
        /// Plays one attack. Music fades to the attack levels over 0.3 seconds and the sound plays;
        /// then the camera focus, facing, attack animation and per-target hooks follow in that
        /// order.
        /// </summary>
        protected IEnumerator PlayAttackAnimations(int attackIndex = 1, bool hasCounterAttack = false)
        {
            audioService.FadeSecondaryMusic(GameProperties.audioMusicSecondaryVolumeAttack, 0.3f);
            audioService.FadePrimaryMusic(GameProperties.audioMusicPrimaryVolumeAttack, 0.3f);
            // The sound info is looked up only while the static cache is still null.
            audioService.PlayFX(audioInfo != null ? audioInfo : audioInfo = audioService.GetAudioInfo(1945202573));
        
            //Wait for the camera to reach the right position
            if (isPlayback)
            {
                // During playback the camera must show every target plus the attacker. It
                // recenters only when they are not already in view, and the coroutine then checks
                // once per frame until the move is done.
                var battleArea = targetGamePieceViews.Select(p => p.transform.position).ToList();
                battleArea.Add(attackerUnitView.transform.position);
                var focusTiles = battleArea.ToArray();
        
                if (!matchCameraService.IsInFocusArea(focusTiles))
                {
                    matchCameraService.CenterOnto(focusTiles);
                    while (!matchCameraService.IsFocusDone())
                    {
                        yield return null;
                    }    
                }
            }
            
            // if *something* isn't found, then play the launch and return animation
            if (numTargets <= 0)
            {
                // Even with no targets, the attacker still turns toward the target tile before the
                // animation plays with placeholder targets.
                yield return StartCoroutine(attackerUnitView.FaceTowards(perAttackResult.targetTile, .2f));
                yield return StartCoroutine(NoAffectedTargetsAoeAttack());
                yield break;
            }

            // else continue with attacks

            yield return StartCoroutine(attackerUnitView.FaceTowards(perAttackResult.targetTile, .2f));

            // AttackImpactCallback is handed to the animation, so damage, destruction and HQ
            // health updates happen when the animation reports its final impact. They do not wait
            // for this coroutine to resume.
            yield return StartCoroutine(attackerUnitView.PlayAttackAnimCoroutine(perAttackResult.attackComponentUsed,
                perAttackResult.targetTile, perAttackResult.affectedTargets, affectedTiles,
                targetGamePieceViews, AttackImpactCallback, attackIndex, hasCounterAttack));

            // Per-target hooks run after the whole animation, one target at a time. Each target's
            // coroutine is awaited, so its displacement finishes before the next target's hooks
            // start.
            foreach (var affectedTarget in perAttackResult.affectedTargets) {
                yield return CombatComponentsPostAttackPerTarget(affectedTarget);
            }
            
            // Healing is shown only when a self effect exists, the attacker survived it and its
            // health changed. The indicators update on any change, but a "+" number appears only
            // for a gain: 5 to 9 shows "+4".
            var selfEffectHasValues = perAttackResult.selfEffectResult != null && !perAttackResult.selfEffectResult.died;
            if (selfEffectHasValues && attackerInitialHealth != attackerHealth)
            {
                StartCoroutine(unitIndicatorsService.UpdateAllIndicatorsForUnit(attackerUnit, attackerHealth));
                
                if (attackerInitialHealth < attackerHealth && attackerUnitView != null)
                {
                    attackerUnitView.unitIndicator.indicatorsOnTile.damageIndicator.Init("+" + (attackerHealth - attackerInitialHealth), String.Empty);
                }
            }
            
            // Started without waiting, so the music restore and the combat-phase event are not
            // delayed by the celebration.
            StartCoroutine(WaitThenRunKillCelebrationIfKilled());
            
            audioService.FadeSecondaryMusic(GameProperties.audioMusicSecondaryVolumeNormal, 2);
            audioService.FadePrimaryMusic(GameProperties.audioMusicPrimaryVolumeNormal, 2f);

            genericEnumTriggerEventSignal.Dispatch(GenericEnumForTriggerEventEnum.COMBAT_PHASE);
        }
        
        /// <summary>
        /// After 0.3 seconds, checks whether any unit or building target has a destroyed result,
        /// matching targets to views by model reference. If one has, every unit listed as
        /// celebrating on a kill gets its own delayed trigger.
        /// </summary>
        private IEnumerator WaitThenRunKillCelebrationIfKilled()
        {
            yield return new WaitForSeconds(0.3f);
            
            var anyUnitKilled = false;
            foreach(var targetUnitView in targetUnitViews)
            {
                var affectedTarget = perAttackResult.affectedTargets.Find(at => at.targetUnit == targetUnitView.associatedUnit);
                if(affectedTarget.targetDestroyed != null)
                {
                    anyUnitKilled = true;
                }
            }
            
            foreach(var targetBuildingView in targetBuildingViews)
            {
                var affectedTarget = perAttackResult.affectedTargets.Find(at => at.targetUnit == targetBuildingView.associatedUnit);
                if(affectedTarget.targetDestroyed != null)
                {
                    anyUnitKilled = true;
                }
            }
            
            if(anyUnitKilled)
            {
                foreach(var unitThatCelebratesOnTeamKill in perAttackResult.unitsCelebratingOnKill)
                {
                    var unitGameObject = unitGameObjectService.GetGameObject(unitThatCelebratesOnTeamKill, false);
                    var unitView = unitGameObject.GetComponent<UnitView>();
                    StartCoroutine(WaitThenMakeUnitCelebrate(unitView));
                }
            }
        }

        /// <summary>
        /// Runs once per celebrating unit, so each unit's random wait is independent of the others.
        /// </summary>
        private IEnumerator WaitThenMakeUnitCelebrate(UnitView unitView)
        {
            //add some random 0-.1 second delay so they all don't celebrate at once
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.1f));
            unitView.animator.SetTrigger("on_team_kill");
        }

        /// <summary>
        /// Called by the attack animation; only the final impact is handled, and earlier impact
        /// calls return at once. Unit targets are matched to their results by uid, buildings by the
        /// uid of the unit tied to their building.
        /// </summary>
        private void AttackImpactCallback(bool finalImpact)
        {
            if(!finalImpact) return;
            
            foreach (var targetUnitView in targetUnitViews)
            {
                var affectedTarget = perAttackResult.affectedTargets.Find(at => at.targetUnit.uid == targetUnitView.associatedUnit.uid);
                
                // Damage is the health lost in this attack: 10 before and 4 after gives 6. The
                // signal is dispatched with this value even when it is zero.
                int damageDealt = affectedTarget.targetUnitInitialHealth - affectedTarget.targetUnitFinalHealth;
                
                unitAttackedUnitSignal.Dispatch(attackerUnit, affectedTarget.targetUnit, damageDealt);    
                
                // A zero-damage hit from an attacker with positive damage and no hollowpoint shows
                // a shield break, but only on targets that have an armor component. The flag tells
                // the indicator whether that armor recharges.
                if (damageDealt == 0 && attackerUnit.attackComponent.damage > 0 && !attackerUnit.attackComponent.hollowpoint)
                {
                    var rechargingShieldPresent = false;
                    var armorComponent = affectedTarget.targetUnit.GetComponent<ArmorComponentModel>();
                    if(armorComponent != null)
                    {
                        rechargingShieldPresent = armorComponent.hasRecharge;
                        
                        unitIndicatorsService.ShowShieldBreak(affectedTarget.targetUnit, rechargingShieldPresent);
                    }
                }

                if (affectedTarget.targetDestroyed != null)
                {
                    // Destroyed targets get their destroy visuals without an animation, right at
                    // the final impact.
                    destroyUnitHelperService.PlayWithoutAnim(affectedTarget.targetDestroyed);
                }

                // The attacker-side component results for this target get their final-impact hook
                // from this component's own view; a missing handler is only logged.
                foreach (var componentResult in affectedTarget.attackerComponentResults)
                {
                    IPerAttackComponentVisual component;
                    if (unitView.combatComponentVisualDictionary.TryGetValue(componentResult.componentType, out component))
                    {
                        component.OnFinalImpact(componentResult);
                    }
                    else
                    {
                        Logger.Error("Missing CombatComponent to handle result for (OnFinalImpact): " + componentResult.componentType);
                    }
                }
            }

            // Buildings get the same damage signal and destroy handling, but no shield break or
            // final-impact hooks.
            foreach (var targetBuildingView in targetBuildingViews)
            {
                var affectedTarget = perAttackResult.affectedTargets.Find(at => at.targetUnit.uid == targetBuildingView.associatedBuilding.associatedUnitBuilding.uid);

                int damageDealt = affectedTarget.targetUnitInitialHealth - affectedTarget.targetUnitFinalHealth;

                unitAttackedUnitSignal.Dispatch(attackerUnit, affectedTarget.targetUnit, damageDealt);
                
                if (affectedTarget.targetDestroyed != null)
                {
                    destroyUnitHelperService.PlayWithoutAnim(affectedTarget.targetDestroyed);
                }
                
                // An HQ building also moves its owner's HUD health bar from the initial to the
                // final health of this hit.
                if(targetBuildingView.associatedUnit.unitClass == "HQ")
                {
                    var playerStateModel = targetBuildingView.associatedUnit.owner;
                    var playerContainerView = matchHudService.hudView.GetPlayerContainerView(playerStateModel);
                    playerContainerView.healthBar.UpdateHealth(affectedTarget.targetUnitInitialHealth, affectedTarget.targetUnitFinalHealth, true);
                }
            }
        }

        /// <summary>
        /// Runs the post-attack hooks for one target. The attacker's component results go through
        /// this component's view first, then the target's results go through the target's own unit
        /// or building view.
        /// </summary>
        private IEnumerator CombatComponentsPostAttackPerTarget(AffectedTarget affectedTarget)
        {
            foreach (var componentResult in affectedTarget.attackerComponentResults)
            {
                IPerAttackComponentVisual perAttackComponentVisual;
                if (unitView.combatComponentVisualDictionary.TryGetValue(componentResult.componentType, out perAttackComponentVisual))
                {
                    //Necessary to be above healthComponentVisual to update the amount of damage dealt
                    if(componentResult is DisplacementComponentResult)
                    {
                        // Only displacement results are awaited; every other hook starts as a
                        // separate coroutine and runs alongside.
                        yield return perAttackComponentVisual.OnPostAttackPerTarget(componentResult);
                    }
                    else
                    {
                        StartCoroutine(perAttackComponentVisual.OnPostAttackPerTarget(componentResult));
                    }
                }
                else
                {
                    Logger.Error("Missing CombatComponent to handle result for (OnPostAttackPerTarget): " + componentResult.componentType);
                }
            }

            foreach (var componentResult in affectedTarget.targetComponentResults)
            {
                IPerAttackComponentVisual perAttackComponentVisual;
                if (!affectedTarget.targetUnit.isBuilding)
                {
                    var unitGameObject = unitGameObjectService.GetGameObject(affectedTarget.targetUnit, false);
                    var unitView = unitGameObject.GetComponent<UnitView>();
                    if (unitView.combatComponentVisualDictionary.TryGetValue(componentResult.componentType, out perAttackComponentVisual))
                    {
                        StartCoroutine(perAttackComponentVisual.OnPostAttackOnTarget(componentResult));
                    }
                    else
                    {
                        Logger.Error("Missing CombatComponent to handle result for (OnPostAttackPerTarget): " + componentResult.componentType);
                    }
                }
                else
                {
                    // Building targets are reached through the building on the target unit's
                    // current tile, not through the target's building field used in
                    // PlayAttackCommandVisuals.
                    var testBuilding = affectedTarget.targetUnit.currentTile.terrain as BuildingModel;
                    var testBuildingGameObject = buidlingGameObjectService.GetGameObject(testBuilding, false);
                    var testBuildingView = testBuildingGameObject.GetComponent<BuildingView>();
                    if (testBuildingView.combatComponentVisualDictionary.TryGetValue(componentResult.componentType, out perAttackComponentVisual))
                    {
                        StartCoroutine(perAttackComponentVisual.OnPostAttackOnTarget(componentResult));
                    }
                    else
                    {
                        Logger.Error("Missing CombatComponent to handle result for (OnPostAttackPerTarget): " + componentResult.componentType);
                    }
                }
            }
        }

        /// <summary>
        /// With no targets, each affected tile becomes a placeholder target with a null unit, so
        /// the animation still has tiles to aim at. The impact callback is null, so no damage
        /// handling runs. The animation is started but not awaited, so the caller resumes at once.
        /// </summary>
        private IEnumerator NoAffectedTargetsAoeAttack()
        {
            var fakeAffectedTargets = affectedTiles.Select(t =>
            {
                
                return new AffectedTarget()
                    {
                        targetUnit = null,
                        targetTile = t
                            
                    };
            }).ToList();
            var emptyTargetGamePieceViews = new List<GamePieceView>();
            StartCoroutine(attackerUnitView.PlayAttackAnimCoroutine(perAttackResult.attackComponentUsed,
                perAttackResult.targetTile, fakeAffectedTargets, affectedTiles,
                emptyTargetGamePieceViews, null));
            yield break;
        }

    }
}
