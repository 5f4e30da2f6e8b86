/*
 * Plays an unload command in two stages: first the carrier's move through its
 * MovementComponentVisual, then the unload itself. The unload starts the carrier's source hooks,
 * creates the unloaded unit's object at the target tile's world position, refreshes its indicators
 * and ready state, and starts the unloaded unit's target hooks. Carriers with isSenso use a long
 * deploy: the new unit is created hidden, the carrier plays its attack animation, and the
 * animation events OnAttackEffect and OnDoneUnloading drive an effect toward the unload tile
 * before the unit is shown. The two audio infos are looked up once by fixed id and cached in
 * static fields shared by all instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    public class UnloadComponentVisual : ComponentVisual
    {
        UnloadUnitCommandResult commandResult;
        public UnitView unloaderUnitView;
        public LongDeployEffectView effectView;
        public static AudioInfoVO audioInfoUnload;
        public static AudioInfoVO audioInfoLongDeploy;
        
        [Inject]
        public IMatchCameraService matchCameraService { get; set; }

        [Inject]
        public IMatchGridService gridService { get; set; }

        [Inject]
        public IGameObjectService<UnitModel> unitViewService { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public IUnitIndicatorsService unitIndicatorsService { get; set; }
        
        [Inject]
        public VisualPlaybackCommandEndedSignal visualPlaybackCommandEndedSignal { get; set; }

        public override ComponentType GetComponentType()
        {
            return ComponentType.UNLOAD;
        }

        public IEnumerator PlayCommandVisuals(UnloadUnitCommandResult result,
            PlayerCommandExecutionMode visualMode, UnloadUnitVisualPlayerCommand command)
        {
            commandResult = result;

            

            MovementComponentVisual movementComponent = unitView.GetVisualComponent<MovementComponentVisual>();
            // The move part uses the carrier's movement visual, so the confirm sound and path walk
            // match a plain move. The unload starts only after the move finishes.
            yield return movementComponent.PlayMovePartCommandVisuals(commandResult, visualMode, command);

            yield return PlayUnloadCommandVisuals(visualMode);
        }

        IEnumerator PlayUnloadCommandVisuals(PlayerCommandExecutionMode visualMode)
        {
            TileModel currentTile = commandResult.unit.currentTile;
            if (visualMode == PlayerCommandExecutionMode.Playback && !matchCameraService.IsInFocusArea(currentTile))
            {
                matchCameraService.CenterOnto(currentTile);
                while (!matchCameraService.IsFocusDone())
                    yield return null;
            }

            var doSpecialDeployEffect = commandResult.unit.isSenso;
            var initialVisibility = !doSpecialDeployEffect;

            var unloaderGo = unitViewService.GetGameObject(commandResult.unit);
            unloaderUnitView = unloaderGo.GetComponent<UnitView>();

            unloaderUnitView.unitIndicator.RefreshOccupancyIndicator();

            foreach (ComponentResult sourceComponentResult in commandResult.sourceComponentResults)
            {
                ICommandComponentVisual sourceVisual;
                if (unloaderUnitView.commandComponentVisualDictionary.TryGetValue(sourceComponentResult.componentType, out sourceVisual))
                    StartCoroutine(sourceVisual.OnPostUnloadSource(sourceComponentResult));
            }

            var request = new CreateGameObjectRequest<UnitModel>(commandResult.unloadedUnit, initialVisibility);
            // The position uses the carrier's movement type flag, not the unloaded unit's.
            request.initialPosition = gridService.TileToWorld(commandResult.unloadTileTarget.position, commandResult.unit.movementTypeFlag);
            yield return StartCoroutine(unitViewService.CreateNewGameObject(request));
            // One more frame passes after creation before the new object's components are read.
            yield return null;

            var unloadedUnitGo = request.createdGameObject;

            if (doSpecialDeployEffect)
            {
                // These animation events call OnAttackEffect and OnDoneUnloading, which rely on
                // commandResult, unloaderUnitView and effectView set in this method.
                unloaderUnitView.animationEventSignals.onAttackEffectEmit.AddListener(OnAttackEffect);
                unloaderUnitView.animationEventSignals.onAttackEffectStop.AddListener(OnDoneUnloading);

                unloaderUnitView.animator.SetFloat("special_state_weight", 1f);
                unloaderUnitView.animator.SetTrigger("on_attack");

                var effectPrefab =
                    Resources.Load<GameObject>("Prefabs/Effects/UnitActions/longdeploy_effect");
                var effectGo = GameObject.Instantiate(effectPrefab);
                GameObjectUtil.AddChild(unloaderUnitView.effectsContainer, effectGo);
                effectView = effectGo.GetComponent<LongDeployEffectView>();

                // Polls every 0.05 seconds until the effect view reports done. The long deploy
                // sound plays only after that.
                while (!effectView.done)
                    yield return new WaitForSeconds(0.05f);

                audioService.PlayFX(audioInfoLongDeploy ?? (audioInfoLongDeploy = audioService.GetAudioInfo(-1729812308)));
            }

            var unloadedUnitView = unloadedUnitGo.GetComponent<UnitView>();
            if (doSpecialDeployEffect)
            {
                unloadedUnitView.SetVisibility(true);
            }

            var unloadedUnitUnitMediator = unloadedUnitGo.GetComponent<UnitMediator>();
            unloadedUnitUnitMediator.FaceTeamDirection();


            // The dispatched flag is true when the unloaded unit cannot move, and the ready state
            // below uses the opposite value.
            unloadedUnitUnitMediator.unitUnloaded.Dispatch(!commandResult.unloadedUnit.canMove());

            unitIndicatorsService.UpdateAllIndicatorsForUnit(commandResult.unloadedUnit,
                commandResult.unloadedUnit.hp);

            unloadedUnitUnitMediator.view.unitIndicator.RefreshOccupancyIndicator();
            unitIndicatorsService.SetUnitReadyState(commandResult.unloadedUnit,
                commandResult.unloadedUnit.canMove());

            // In playback the camera is re-centered on the carrier's tile if needed, without
            // waiting. The ended signal goes out with true, unlike the plain move's false.
            if (visualMode == PlayerCommandExecutionMode.Playback)
            {
                if (!matchCameraService.IsInFocusArea(currentTile))
                    matchCameraService.CenterOnto(currentTile);

                visualPlaybackCommandEndedSignal.Dispatch(true);
            }

            if (unloadedUnitView != null)
            {
                foreach (ComponentResult targetComponentResult in commandResult.targetComponentResults)
                {
                    ICommandComponentVisual targetVisual;
                    if (unloadedUnitView.commandComponentVisualDictionary.TryGetValue(targetComponentResult.componentType, out targetVisual))
                        StartCoroutine(targetVisual.OnPostUnloadTarget(targetComponentResult));
                }
            }
            
        }

        /// <summary>
        /// Does nothing when no effect view exists. The effect starts at the carrier model's
        /// "locator_unload" child and ends at the unload tile's world position.
        /// </summary>
        void OnAttackEffect()
        {
            if (effectView != null)
            {
                audioService.PlayFX(audioInfoUnload ?? (audioInfoUnload = audioService.GetAudioInfo(-159990112)));
                effectView.startLocator = unloaderUnitView.modelGameObject.transform.FindChildRecursive("locator_unload");
                effectView.finalPosition = gridService.TileToWorld(commandResult.unloadTileTarget.position);
                effectView.StartEffect();
            }
        }

        /// <summary>
        /// Resets the special_state_weight that was set to 1 before the attack trigger.
        /// </summary>
        void OnDoneUnloading()
        {
            unloaderUnitView.animator.SetFloat("special_state_weight", 0f);
        }
    }
}
