/*
 * Limits the current unit's load choice to friendly transports it can board, and turns a two-step
 * tile click into a load command. Init filters the movement range, hands the result to a
 * TileClickFlow and paints unload highlights. The flow's first click goes to OnLoadTileClicked,
 * which draws a path and narrows the highlight. The confirm click goes to OnConfirmMove, which
 * executes the command for the transport on that tile. CleanUp releases both the base state and
 * the flow.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa.EntitySelectionSystem
{
    public class LoadComponentAction : ComponentAction<LoadComponentModel>
    {
        [Inject]
        public IAudioService audioService { get; set; }

        private TileClickFlow tileClickFlow;

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        /// <summary>
        /// Audio infos are static, so every instance shares them; each is fetched on its first play
        /// and reused after that.
        /// </summary>
        private static AudioInfoVO audioInfoLoad = null;
        private static AudioInfoVO audioInfoDeployLoad = null;

        public override void Init()
        {
            UnitModel unit = blackboard.unitManager.currentUnit;

            // Check if cant load in deploy mode
            if (blackboard.isDeployMode)
            {
                UnitDeployComponentModel deployComponent = unit.GetComponent<UnitDeployComponentModel>();
                if (deployComponent != null && !deployComponent.canLoadOnDeploy)
                {
                    // CleanUp calls tileClickFlow.CleanUp unconditionally, so a flow with no tiles
                    // is still created on this early exit, which also skips base.Init and every
                    // listener below.
                    tileClickFlow = new TileClickFlow(blackboard.tileClickManager);
                    return;
                }
            }

            base.Init();

            var tiles = blackboard.unitRangeViewManager.GetUnitMovementRange();

            // A tile is kept only if it holds another unit that is not an enemy and has an
            // UnloadComponentModel whose CanLoadUnit accepts this unit's LoadComponentModel.
            tiles = (TileModelCollection)tiles.Where(t => t.unit != null &&
                                     t.unit != unit &&
                                     !t.unit.IsEnemy(unit) &&
                                     t.unit.GetComponent<UnloadComponentModel>() != null &&
                                     t.unit.GetComponent<UnloadComponentModel>().CanLoadUnit(unit.GetComponent<LoadComponentModel>())).ToList();

            // Iterating a copy lets tiles.RemoveTile run inside the loop without changing the
            // sequence being walked.
            List<TileModel> tilesToRemove = tiles.ToList();
            foreach (TileModel tileToRemove in tilesToRemove)
            {
                var pathTiles = currentMatchService.currentMatch.map.grid.GetAdjacentTiles(tileToRemove.position);

                bool hasOpenPath = true;

                //do not have the adjacent tiles be occupied, there needs to be space for the unit
                foreach (TileModel pathTile in pathTiles)
                {
                    // One adjacent tile that is empty or holds the loading unit is enough to keep
                    // the transport; a transport is removed only when every neighbour holds some
                    // other unit, leaving hasOpenPath true.
                    if (pathTile.unit == null || pathTile.unit.currentTile == unit.currentTile)
                    {
                        hasOpenPath = false;
                        break;
                    }
                }

                if (hasOpenPath == true)
                {
                    tiles.RemoveTile(tileToRemove);
                }
            }

            tileClickFlow = new TileClickFlow(blackboard.tileClickManager);
            tileClickFlow.SetupTiles(tiles);

            tileClickFlow.tileClicked.AddListener(OnLoadTileClicked);
            tileClickFlow.confirmTileClicked.AddListener(OnConfirmMove);

            blackboard.unitRangeViewManager.SetUnloadHightlights(tiles, blackboard.unitPathAndLocationManager.originalUnitLocationTile);
        }

        public override void CleanUp()
        {
            base.CleanUp();
            tileClickFlow.CleanUp();
        }

        private void OnLoadTileClicked(TileModel tile)
        {
            //if we try do an unload action with no selected tiles, should not do anything
            if (tile == blackboard.unitPathAndLocationManager.originalUnitLocationTile) { return; }

            if (blackboard.isDeployMode)
            {
                audioService.PlayFX(audioInfoDeployLoad ?? (audioInfoDeployLoad = audioService.GetAudioInfo(-2115118610)), 1.0f);
            }
            else
            {
                audioService.PlayFX(audioInfoLoad ?? (audioInfoLoad = audioService.GetAudioInfo(-932686282)), 1.0f);
            }

            // add path and arrow
            UnitModel unit = blackboard.unitManager.currentUnit;

            // The path starts at the original location rather than a previewed position, so the
            // arrow runs from where the unit stood when the action began.
            TileModel unitLocation = blackboard.unitPathAndLocationManager.originalUnitLocationTile;
            blackboard.movementPathManager.SetMovementPath(unitLocation, tile, unit);

            blackboard.unitRangeViewManager.SetLoadHightlights(new TileModelCollection(tile), tile);
        }

        private void OnConfirmMove(TileModel tileModel)
        {
            LoadUnitPlayerCommand loadUnitPlayerCommand = blackboard.commandManager.CreateCommand<LoadUnitPlayerCommand>();
            // The command is keyed by the uid of the unit on the confirmed tile, that is the
            // transport, not the unit being loaded.
            loadUnitPlayerCommand = loadUnitPlayerCommand.Init(tileModel.unit.uid);
            blackboard.commandManager.ExecuteCommand(loadUnitPlayerCommand);
        }
    }
}
