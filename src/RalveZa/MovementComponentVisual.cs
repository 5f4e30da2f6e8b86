/*
 * Plays the client-side visuals of a unit's move: the confirm sound, camera centering during
 * playback, movement along the path or a deploy effect, and then the move-ended signals and the
 * post-move hooks of the unit's other component visuals. PlayCommandVisuals stores the result in
 * commandResult, which CombatComponentsPostMove reads afterward, so the two must run in that
 * order. PlayMovePartCommandVisuals is public and is also driven by the unload visual. Paths are
 * reduced to their direction-change tiles, and a charging unit's path is split at the last of
 * these.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
    public class MovementComponentVisual : ComponentVisual
    {
        [Inject]
        public IGameObjectService<UnitModel> unitViewService { get; set; }

        [Inject]
        public IMatchPlayers matchPlayers { get; set; }

        [Inject]
        public VisualPlaybackCommandEndedSignal visualPlaybackCommandEndedSignal { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public GenericEnumTriggerEventSignal genericEnumTriggerEventSignal { get; set; }

        [Inject]
        public IMatchGridService gridService { get; set; }

        [Inject]
        public IBundleService bundleService { get; set; }

        [Inject]
        public IMatchCameraService matchCameraService { get; set; }

        /// <summary>
        /// Set only by PlayCommandVisuals and read by CombatComponentsPostMove.
        /// </summary>
        private WaitUnitPlayerCommandResult commandResult;

        public override ComponentType GetComponentType()
        {
            return ComponentType.MOVEMENT;
        }

        public IEnumerator PlayCommandVisuals(WaitUnitPlayerCommandResult result,
            PlayerCommandExecutionMode visualMode, WaitUnitVisualPlayerCommand command)
        {
            commandResult = result;

            // Yielding a nested enumerator makes Unity run it to completion first, so the signals
            // and hooks come after the unit has reached its tile.
            yield return PlayMovePartCommandVisuals(commandResult, visualMode, command);
            yield return PlayMoveCommandVisuals(visualMode);
            CombatComponentsPostMove();
        }

        void CombatComponentsPostMove()
        {
            // Each hook is started without waiting, so the post-move visuals of several components
            // overlap. Results whose component type has no registered visual are skipped.
            foreach (ComponentResult componentResult in commandResult.componentResults)
            {
                ICommandComponentVisual visualComponent;
                if (unitView.commandComponentVisualDictionary.TryGetValue(
                    componentResult.componentType, out visualComponent))
                    StartCoroutine(visualComponent.OnPostMove(componentResult));
            }
        }

        public IEnumerator PlayMoveCommandVisuals(PlayerCommandExecutionMode visualMode)
        {
            // Only Playback dispatches the ended signal, here with false, while the unload flow
            // dispatches it with true. The moved-unit trigger fires in every mode.
            if (visualMode == PlayerCommandExecutionMode.Playback)
                visualPlaybackCommandEndedSignal.Dispatch(false);

            genericEnumTriggerEventSignal.Dispatch(GenericEnumForTriggerEventEnum.PLAYER_MOVED_UNIT);
            yield break;
        }

        /// <summary>
        /// Seconds to wait for the deploy FX bundle. They are measured with Time.time, so time
        /// scale affects them.
        /// </summary>
        private const float MAX_DEPLOY_FX_WAIT = 2f;

        public IEnumerator PlayMovePartCommandVisuals(MoveOrActCommandResult result,
            PlayerCommandExecutionMode visualMode, MoveOrActUnitVisualCommand command)
        {
            PlayConfirmSound(result.unit, command);
            // The confirm sound plays before this check, so a result with no path still plays the
            // sound but moves nothing.
            if (result.path == null)
                yield break;

            yield return StartCoroutine(PlayMoveVisuals(result, visualMode));
        }

        IEnumerator PlayMoveVisuals(MoveOrActCommandResult commandResult, PlayerCommandExecutionMode visualMode)
        {
            var unitGo = unitViewService.GetGameObject(commandResult.unit);

            if (visualMode == PlayerCommandExecutionMode.Playback &&
                !matchCameraService.IsInFocusArea(commandResult.initialLocation))
            {
                matchCameraService.CenterOnto(commandResult.initialLocation);
                while (!matchCameraService.IsFocusDone())
                    yield return null;
            }

            List<TileModel> corners = new List<TileModel>();
            int lastCornerIndex = 0;
            // Marks the tiles where the step direction changes. For the path
            // (0,0),(1,0),(2,0),(2,1),(2,2): at i=2 the incoming step (1,0) differs from the
            // outgoing step (0,1), so corners holds (2,0) and lastCornerIndex is 2. The first and
            // last tiles are never corners, and a straight path leaves lastCornerIndex at 0.
            for (var i = 1; i < commandResult.path.Count; i++) //first is init -> skip row
            {
                if (i + 1 < commandResult.path.Count)
                {
                    var vo = commandResult.path[i + 1].position - commandResult.path[i].position;
                    var vi = commandResult.path[i].position - commandResult.path[i - 1].position;

                    if (vo != vi)
                    {
                        corners.Add(commandResult.path[i]);
                        lastCornerIndex = i;
                    }
                }
            }


            /// Charge
            TileModelCollection cPath = null;
            TileModelCollection path;
            // Charging splits the path at the last corner, and both halves contain that tile. In
            // the example, followPath is indices 0 to 2 and chargePath is indices 2 to 4. With no
            // corner, followPath holds only the start tile and chargePath holds the whole path.
            if (commandResult.unit.charging)
            {
                path = new TileModelCollection();
                cPath = new TileModelCollection();

                for (var i = 0; i < lastCornerIndex + 1; i++)
                    path.AddTile(commandResult.path[i]);


                for (var i = lastCornerIndex; i < commandResult.path.Count; i++)
                    cPath.AddTile(commandResult.path[i]);
            }
            else
                path = commandResult.path;
            /// End-Charge

            UnitMovementView.UnitMovementData movementData = new UnitMovementView.UnitMovementData
            {
                followPath = path,
                chargePath = cPath,
                moveCamera = matchCameraService.followUnitMovements,
                pathCorners = corners,
                charging = commandResult.unit.charging
            };

            // Deploy results skip the path walk and move the unit from the first tile to the last
            // through the deploy effect.
            if (commandResult.isDeploy)
            {
                yield return StartCoroutine(RunDeployEffect(commandResult, unitGo));
            }
            else
            {
                UnitMovementView movement = unitGo.GetComponent<UnitMovementView>();
                yield return StartCoroutine(
                    movement.MoveAlongPathCoroutine(movementData, true));
            }
        }

        IEnumerator RunDeployEffect(MoveOrActCommandResult commandResult, GameObject unitGo)
        {
            // The defaults are no deploy animation and the "unit_deploy" bundle. The unit prefab's
            // movement settings override them when present, and the bundle name only when it is
            // non-empty.
            bool deploysWithAnimation = false;
            string deployfx = "unit_deploy";

            UnitPrefabSettings unitSettings = unitGo.GetComponentInChildren<UnitPrefabSettings>();
            if (unitSettings != null)
            {
                if (!string.IsNullOrEmpty(unitSettings.movementSettings.deployFX))
                {
                    deployfx = unitSettings.movementSettings.deployFX;
                }

                deploysWithAnimation = unitSettings.movementSettings.deploysWithAnimation;
            }

            GameObject fxGo = null;
            // The bundle callback may arrive on a later frame. The loop polls each frame and gives
            // up after MAX_DEPLOY_FX_WAIT, in which case no effect plays and an error is logged.
            bundleService.LoadBundle<FXPrefabBundle>(deployfx, false)
                .Then((str, bundle) => { fxGo = bundle.prefab; });
            float startTime = Time.time;
            while (fxGo == null && Time.time < startTime + MAX_DEPLOY_FX_WAIT)
                yield return null;

            Vector3 sourcePosition = gridService.TileToWorld(commandResult.path.First().position);
            Vector3 targetPosition = gridService.TileToWorld(commandResult.path.Last().position);

            UnitView unitView = unitGo.GetComponent<UnitView>();
            if (deploysWithAnimation && unitView != null)
            {
                unitView.animator.Play("deploy", 0, 0);
            }

            if (fxGo != null)
            {
                GameObject effectGo = GameObject.Instantiate(fxGo);
                effectGo.transform.parent = MatchSceneRoot.instance.matchEffectsParent;
                SuperPowerBuildingParticleView superParticles = effectGo.GetComponent<SuperPowerBuildingParticleView>();
                bool useEnemyParticles = commandResult.unit.owner != matchPlayers.localPlayer;
                superParticles.Init(sourcePosition, targetPosition, useEnemyParticles);
                yield return StartCoroutine(superParticles.Run());
            }
            else
            {
                Logger.Error("Failed to load deploy FX bundle!");
            }

            // After the effect, or without it, the unit leaves hologram state, becomes visible and
            // is placed on the target tile.
            if (unitView != null)
            {
                unitView.SetHologramState(false);
                unitView.SetVisibility(true);
                unitView.visualStateView.PlaySelectedAnim();
                unitView.visualStateView.OnPlayerSelectedTile(null);
            }

            unitGo.transform.position = targetPosition;

            List<AttackComponentModel> attackComponents = commandResult.unit.GetAttackComponents();
            // A unit whose first attack component cannot move and act is shown entrenched right
            // after deploying.
            if (attackComponents.Count > 0 && !attackComponents[0].canMoveAndAct)
            {
                unitView.SetEntrenchedState(true);
            }
        }

        void PlayConfirmSound(UnitModel selectedUnit, MoveOrActUnitVisualCommand command)
        {
            GameObject unitGo = unitViewService.GetGameObject(selectedUnit);
            UnitView selectedUnitView = unitGo.gameObject.GetComponent<UnitView>();
            // The command's flags must contain every bit of this mask. 20 is binary 10100, so
            // flags of 4 give 4 & 20 = 4 and return early, while flags of 20 or 21 pass.
            long ACT_MOVE_OPTION_ID = 20;

            if ((command.commandExecuterFlags & ACT_MOVE_OPTION_ID) != ACT_MOVE_OPTION_ID)
            {
                return;
            }

            // Only the local player's units play confirm sounds. The command type then picks the
            // clip, and any other command type plays none.
            if (selectedUnit.owner != matchPlayers.localPlayer)
            {
                return;
            }

            if (command is WaitUnitVisualPlayerCommand)
            {
                audioService.PlayFX(selectedUnitView.audioInfoConfirmMove);
            }
            else if (command is AttackUnitVisualPlayerCommand)
            {
                audioService.PlayFX(selectedUnitView.audioInfoConfirmAttack);
            }
            else if (command is LoadUnitVisualPlayerCommand)
            {
                audioService.PlayFX(selectedUnitView.audioInfoConfirmLoad);
            }
            else if (command is UnloadUnitVisualPlayerCommand)
            {
                audioService.PlayFX(selectedUnitView.audioInfoConfirmUnload);
            }
        }
    }
}
