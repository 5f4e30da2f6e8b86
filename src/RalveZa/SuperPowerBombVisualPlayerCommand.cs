/*
 * Plays the bomb super power visuals. It loads an FX bundle, flies a particle effect from the
 * attacking building to the target tile, and then resolves every affected unit or building into
 * its view. For each target it plays damage or death animations, updates the HQ health bar, starts
 * post-attack component visuals and, if anything died, a team celebration. Control passes from
 * PlayerSuperPowerVisuals to the bundle callback and then to the Continue coroutine, which fills
 * the shared target lists that PlayDamagedAnimations and the celebration coroutine read.
 * PlayerSuperPowerVisuals only polls isCommandDone, so the command ends when Continue sets that
 * flag at its very end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace RalveZa
{
    public class SuperPowerBombVisualPlayerCommand : BaseSuperPowerVisualPlayerCommand<SuperPowerBombCommandResult, SuperPowerBombComponentModel>
    {
        [Inject] public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
        [Inject] public IGameObjectService<BuildingModel> buidlingGameObjectService { get; set; }
        [Inject] public IMatchCameraService matchCameraService { get; set; }

        [Inject] public GenericEnumTriggerEventSignal genericEnumTriggerEventSignal { get; set; }

        [Inject] public IMatchHudService matchHudService { get; set; }

        [Inject] public IMatchGridService gridService { get; set; }
        
        [Inject] public IDestroyUnitVisualHelperService destroyUnitHelperService { get; set; }
        
        [Inject] public IUnitPrefabService unitPrefabService { get; set; }
        [Inject] public IGameObjectService<PlayerStateModel> playerStateService { get; set; }

        [Inject] public IFxService fxService { get; set; }
        
        [Inject] public IBundleService bundleService { get; set; }
        
        
        /// <summary>
        /// Set from the execution mode at the start of each run; true only in Playback mode.
        /// </summary>
        protected bool isPlayback = false;
        protected SuperPowerBombCommandResult commandResult;
        protected int numTargets = 0;
        /// <summary>
        /// These three lists stay null when the result has no affected targets, and every later
        /// loop checks for null before reading them.
        /// </summary>
        protected List<UnitView> targetUnitViews;
        protected List<BuildingView> targetBuildingViews;
        protected List<GamePieceView> targetGamePieceViews;
        protected UnityEngine.GameObject attackerGameObject;
        protected BuildingView attackerBuildingView;
        
        protected List<TileModel> affectedTiles;

        static AudioInfoVO audioInfo;
        private FxInfo attackFxInfo;
        private FxHandle attackFxHandle;
        private UnitEffectView unitEffectView;
        private GameObject superGO;
        /// <summary>
        /// Seconds Continue holds the command open for each destroyed HQ among the targets, so two
        /// destroyed HQs keep it open 5 seconds.
        /// </summary>
        private const float HQ_KILL_DELAY = 2.5f;
        /// <summary>
        /// Completion flag polled each frame by PlayerSuperPowerVisuals; only the last step of
        /// Continue sets it.
        /// </summary>
        private bool isCommandDone;
		
        protected override IEnumerator PlayerSuperPowerVisuals(SuperPowerBombCommandResult result, PlayerCommandExecutionMode visualMode)
        {
            commandResult = result;
            isPlayback = visualMode == PlayerCommandExecutionMode.Playback;

            // The load reports through the OnBundleLoaded callback rather than through this
            // coroutine, so the loop below waits on isCommandDone instead of on the load.
            bundleService.LoadBundle<FXPrefabBundle>(@"meteor", false, OnBundleLoaded, null);
            
            // Yields one frame at a time until Continue finishes.
            while (!isCommandDone)
                yield return null;
        }

        /// <summary>
        /// Returns true as soon as any affected target is an HQ building whose hp is at or below
        /// zero; an empty target list gives false.
        /// </summary>
        public override bool IsKillingOpponent(IPlayerCommandResult result)
        {
            var executionResult = result as SuperPowerBombCommandResult;
            foreach (var at in executionResult.affectedTargets)
            {
                if (at.targetUnit.isBuilding
                    && at.targetUnit.unitClass == GameProperties.CLASS_HQ_NAME
                    && at.targetUnit.hp <= 0)
                {
                    return true;
                }
            }

            return false;
        }

        private void OnBundleLoaded(string id, FXPrefabBundle bundle)
        {
            // Passes the loaded prefab to a coroutine so the effect and the damage visuals can
            // play over several frames.
            StartCoroutine(Continue(bundle.prefab));

        }
        private IEnumerator Continue(GameObject prefab)
        {
            GameObject effectGo = GameObject.Instantiate(prefab);
            // The effect instance is parented under the match effects root.
            effectGo.transform.parent = MatchSceneRoot.instance.matchEffectsParent;
            SuperPowerBuildingParticleView superParticles = effectGo.GetComponent<SuperPowerBuildingParticleView>();

            numTargets = commandResult.affectedTargets.Count;
            attackerGameObject = buidlingGameObjectService.GetGameObject(commandResult.building, false);
            attackerBuildingView = attackerGameObject.GetComponent<BuildingView>();
            Vector3 targetPosition = gridService.TileToWorld(commandResult.targetTile.position);
            // The particles travel from the attacking building to the world position of the target
            // tile, and Run is awaited so damage visuals start only after the flight ends.
            superParticles.Init(attackerGameObject.transform.position, targetPosition, false);
            yield return StartCoroutine(superParticles.Run());

            
			
            // With no targets, only the affected tiles are kept and the view lists stay null, so
            // the animation steps below do nothing.
            if (numTargets == 0)
            {
                affectedTiles = commandResult.affectedTiles;
            }
            else
            {
                targetGamePieceViews = new List<GamePieceView>();
                targetBuildingViews = new List<BuildingView>();
                targetUnitViews = new List<UnitView>();

                foreach (var affectedTarget in commandResult.affectedTargets)
                {
                    // Buildings are looked up through their building model and units through their
                    // unit model; each view goes into both the combined list and its type-specific
                    // list.
                    if (affectedTarget.targetUnit.isBuilding)
                    {
                        var targetBuildingView = buidlingGameObjectService.GetGameObject(affectedTarget.targetBuilding, false).GetComponent<BuildingView>();
                        targetGamePieceViews.Add(targetBuildingView);
                        targetBuildingViews.Add(targetBuildingView);
                    }
                    else
                    {
                        var targetUnitView = unitGameObjectService.GetGameObject(affectedTarget.targetUnit, false).GetComponent<UnitView>();
                        targetGamePieceViews.Add(targetUnitView);
                        targetUnitViews.Add(targetUnitView);
                    }
                }
                affectedTiles = commandResult.affectedTiles;
                targetPosition = targetGamePieceViews[0].transform.position;
            }
            
            // Started without waiting, so the kill check runs alongside the damage animations
            // after its own 0.3 second delay.
            StartCoroutine(WaitThenRunKillCelebrationIfKilled());
            
            PlayDamagedAnimations();
            
            // Waits HQ_KILL_DELAY once for each targeted HQ whose hp is at or below zero before
            // the command is marked done.
            if(targetBuildingViews != null)
            {
                foreach (var targetBuildingView in targetBuildingViews)
                {
                    if (targetBuildingView.associatedUnit.unitClass == GameProperties.CLASS_HQ_NAME && targetBuildingView.associatedUnit.hp <= 0)
                    {
                        yield return new WaitForSeconds(HQ_KILL_DELAY);
                    }
                }
            }
            
            UnityEngine.Object.Destroy(superGO);
            // Releases the wait loop in PlayerSuperPowerVisuals.
            isCommandDone = true;
        }

        /// <summary>
        /// Each view is matched by uid to its AffectedTarget, and all animations are started
        /// without waiting. A destroyed target plays the destroy animation plus death handling;
        /// otherwise the damage animation shows the health lost, e.g. initial 10 and final 4 shows
        /// 6.
        /// </summary>
        private void PlayDamagedAnimations()
        {
            if (targetUnitViews != null)
            {
                foreach (var targetUnitView in targetUnitViews)
                {
                    // A view with no matching target is skipped, including its post-attack
                    // components.
                    var affectedTarget = commandResult.affectedTargets.Find(at => at.targetUnit.uid == targetUnitView.associatedUnit.uid);
                    if (affectedTarget == null)
                        continue;
                    
                    if (affectedTarget.targetDestroyed != null)
                    {
                        // Play Dying Anim
                        StartCoroutine(targetUnitView.PlayDestroyedAnimCoroutine(false, 0f));
                        // Runs the death handling without another animation, because the destroy
                        // animation was already started on the line above.
                        destroyUnitHelperService.PlayWithoutAnim(affectedTarget.targetDestroyed);
                    }
                    else
                    {
                        // Play Damaged Anim
                        StartCoroutine(targetUnitView.PlayDamagedAnimCoroutine(affectedTarget.targetUnitFinalHealth, affectedTarget.targetUnitInitialHealth - affectedTarget.targetUnitFinalHealth, false, 0f));
                    }

                    // Play Post Attack Components
                    CombatComponentsPostAttackPerTarget(affectedTarget);
                }
            }

            if (targetBuildingViews != null)
            {
                foreach (var targetBuildingView in targetBuildingViews)
                {
                    // Buildings are matched through the uid of the unit tied to the view's
                    // building.
                    var affectedTarget = commandResult.affectedTargets.Find(at => at.targetUnit.uid == targetBuildingView.associatedBuilding.associatedUnitBuilding.uid);
                    if (affectedTarget == null)
                        continue;
                    
                    if (affectedTarget.targetDestroyed != null)
                    {
                        // Play Dying Anim
                        StartCoroutine(targetBuildingView.PlayDestroyedAnimCoroutine(false, 0f));
                        destroyUnitHelperService.PlayWithoutAnim(affectedTarget.targetDestroyed);
                    }
                    else
                    {
                        // Play Damaged Anim
                        StartCoroutine(targetBuildingView.PlayDamagedAnimCoroutine(affectedTarget.targetUnitFinalHealth, affectedTarget.targetUnitInitialHealth - affectedTarget.targetUnitFinalHealth, false, 0f));    
                    }
                    
                    // For an HQ, the owner's HUD health bar also moves from the initial to the
                    // final health, truncated to int.
                    if (targetBuildingView.associatedUnit.unitClass == GameProperties.CLASS_HQ_NAME)
                    {
                        var targetPlayer = targetBuildingView.associatedUnit.owner;
                        var hudPlayerContainerView = matchHudService.hudView.GetPlayerContainerView(targetPlayer);
                        hudPlayerContainerView.healthBar.UpdateHealth(
                            (int)affectedTarget.targetUnitInitialHealth,
                            (int)affectedTarget.targetUnitFinalHealth,
                            true);
                    }
                    
                    // Play Post Attack Components
                    CombatComponentsPostAttackPerTarget(affectedTarget);
                }
            }
        }
        
        IEnumerator NoAffectedTargetsAoeAttack()
        {
            yield break;
        }

        /// <summary>
        /// After 0.3 seconds, checks whether any unit or building target has a destroyed record. If
        /// one does, every unit listed in unitsCelebratingOnKill starts its own celebration. Here
        /// targets are matched by unit reference rather than uid.
        /// </summary>
        IEnumerator WaitThenRunKillCelebrationIfKilled()
        {
            yield return new WaitForSeconds(0.3f);
            bool anyUnitKilled = false;
            if (targetUnitViews != null)
            {
                foreach (var targetUnitView in targetUnitViews)
                {
                    var affectedTarget = commandResult.affectedTargets.Find(at => at.targetUnit == targetUnitView.associatedUnit);
                    if (affectedTarget.targetDestroyed != null)
                        anyUnitKilled = true;
                }
            }
			
            if (targetBuildingViews != null)
            {
                foreach (var targetBuildingView in targetBuildingViews)
                {
                    var affectedTarget = commandResult.affectedTargets.Find(at => at.targetUnit == targetBuildingView.associatedUnit);
                    if (affectedTarget.targetDestroyed != null)
                        anyUnitKilled = true;
                }
            }

            if (anyUnitKilled)
            {
                foreach (var celebratingUnit in commandResult.unitsCelebratingOnKill)
                {
                    var celebratingGameObject = unitGameObjectService.GetGameObject(celebratingUnit, false);
                    var celebratingUnitView = celebratingGameObject.GetComponent<UnitView>();
                    StartCoroutine(WaitThenMakeUnitCelebrate(celebratingUnitView));
                }
            }
        }

        private IEnumerator WaitThenMakeUnitCelebrate(UnitView unitView)
        {
            // A random 0 to 0.1 second delay for each unit keeps the celebrating units from
            // triggering on the same frame.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.1f));
            unitView.animator.SetTrigger("on_team_kill");
        }

        /// <summary>
        /// For each component result on the target, looks up the visual registered for that
        /// component type on the target's unit or building view and starts its post-attack
        /// coroutine; a type with no visual is logged and skipped.
        /// </summary>
        private void CombatComponentsPostAttackPerTarget(AffectedTarget affectedTarget)
        {
            foreach (var componentResult in affectedTarget.targetComponentResults)
            {
                IPerAttackComponentVisual perAttackComponentVisual;

                if (!affectedTarget.targetUnit.isBuilding)
                {
                    var attackedUnitView = unitGameObjectService.GetGameObject(affectedTarget.targetUnit, false).GetComponent<UnitView>();
                    if (attackedUnitView.combatComponentVisualDictionary.TryGetValue(componentResult.componentType, out perAttackComponentVisual))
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
                    // The building view is reached through the building that is the terrain of the
                    // target unit's current tile.
                    var attackedBuilding = affectedTarget.targetUnit.currentTile.terrain as BuildingModel;
                    var attackedBuildingView = buidlingGameObjectService.GetGameObject(attackedBuilding, false).GetComponent<BuildingView>();
                    if (attackedBuildingView.combatComponentVisualDictionary.TryGetValue(componentResult.componentType, out perAttackComponentVisual))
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
    }
}
