/*
 * Lets the current unit pick a destination from its walkable tiles, previews what changes there,
 * and on confirmation executes a wait command. Init sets up a TileClickFlow over the walkable
 * tiles plus the unit's own tile and draws the movement and heal ranges. It also follows range
 * changes through OnMovementRangeChanged. A first click goes to OnMoveTileClicked, which either
 * resets the preview when the own tile is clicked, or draws the path, recomputes heal tiles from
 * the clicked tile and opens the action menu. In deploy mode a unit with pbaoeCharges above zero
 * also gets a damage preview from DisplayDeployDamage. The confirm click runs OnConfirmMove, and
 * CleanUp unsubscribes and signals cancellation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa.EntitySelectionSystem
{
    public class MoveComponentAction : ComponentAction<MovementComponentModel>
    {
        private TileClickFlow tileClickFlow;

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public IGameObjectService<UnitModel> unitViewService { get; set; }

        [Inject]
        public PlayerPreviewingActionSignal playerPreviewingActionSignal { get; set; }

        [Inject]
        public PlayerConfirmedActionSignal playerConfirmedActionSignal { get; set; }

        [Inject]
        public PlayerCanceledActionSignal playerCanceledActionSignal { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        private static AudioInfoVO audioInfoMove = null;
        private static AudioInfoVO audioInfoDeployMove = null;

        public override void Init()
        {
            base.Init();

            TileModelCollection tiles = blackboard.unitRangeViewManager.GetWalkableTiles();
            // Adding the current location makes the unit's own tile clickable, and
            // OnMoveTileClicked treats that click as a request to clear the path.
            tiles.AddTile(blackboard.unitPathAndLocationManager.currentLocation);

            tileClickFlow = new TileClickFlow(blackboard.tileClickManager);
            tileClickFlow.SetupTiles(tiles);

            tileClickFlow.tileClicked.AddListener(OnMoveTileClicked);
            tileClickFlow.confirmTileClicked.AddListener(OnConfirmMove);

            // Heal tiles are first measured from the unit's current tile; OnMoveTileClicked
            // recomputes them from each clicked destination.
            TileModelCollection tilesRange = blackboard.unitRangeViewManager.GetHealTiles(blackboard.unitManager.currentUnit, blackboard.unitManager.currentUnit.currentTile);
            blackboard.movementPathManager.ClearMovementPath();
            blackboard.unitRangeViewManager.SetMovementRange(tiles, blackboard.unitPathAndLocationManager.originalUnitLocationTile, isTeleport: false, blackboard.unitManager.currentUnit);
            blackboard.unitRangeViewManager.ShowHealTiles(tilesRange, blackboard.unitPathAndLocationManager.originalUnitLocationTile);

            // Subscribed after the initial range is drawn; CleanUp removes this listener.
            blackboard.unitRangeViewManager.onMovementRangeChanged.AddListener(OnMovementRangeChanged);
        }

        public override void CleanUp()
        {
            base.CleanUp();
            blackboard.unitRangeViewManager.onMovementRangeChanged.RemoveListener(OnMovementRangeChanged);
            tileClickFlow.CleanUp();
            // Cancellation is signalled on every CleanUp, including one that follows a confirmed
            // move.
            playerCanceledActionSignal.Dispatch();
        }

        private void OnMovementRangeChanged(TileModelCollection tileModelCollection)
        {
            // The new set replaces the clickable tiles as given; the unit's own tile is not
            // re-added here.
            tileClickFlow.SetupTiles(tileModelCollection);
        }
        
        private void OnMoveTileClicked(TileModel tile)
        {
            UnitModel unit = blackboard.unitManager.currentUnit;
            TileModel unitLocation = blackboard.unitPathAndLocationManager.originalUnitLocationTile;
            AttackComponentModel attackComponent = unit.attackComponent;

            if (blackboard.isDeployMode)
            {
                // A null attack component or zero charges skips the preview, leaving only the
                // sound.
                if(attackComponent != null && attackComponent.pbaoeCharges > 0)
                {
                    DisplayDeployDamage(tile);
                }
                
                audioService.PlayFX(audioInfoDeployMove ?? (audioInfoDeployMove = audioService.GetAudioInfo(-2115088167)), 1.0f);
            }
            else
            {
                audioService.PlayFX(audioInfoMove ?? (audioInfoMove = audioService.GetAudioInfo(-932655839)), 1.0f);
            }

            blackboard.reticleVisualsManager.HideAttackArrow();

            // Clicking the starting tile undoes the selection instead of moving, so the flow's
            // selected tile, the path and the preview all reset.
            if (tile == blackboard.unitPathAndLocationManager.originalUnitLocationTile)
            {
                tileClickFlow.ResetSelectedTile();
                blackboard.movementPathManager.ClearMovementPath();
                blackboard.movementPathManager.ResetMovementPreview();
            }
            else
            {
                blackboard.movementPathManager.SetMovementPath(unitLocation, tile, unit);
                blackboard.unitRangeViewManager.ClearHealTiles();
                
                TileModelCollection tilesRange = blackboard.unitRangeViewManager.GetHealTiles(blackboard.unitManager.currentUnit, tile);
                blackboard.unitRangeViewManager.ShowHealTiles(tilesRange, blackboard.unitPathAndLocationManager.originalUnitLocationTile);
                
                // Only this unit class gets its attack range redrawn, as the tiles adjacent to the
                // clicked destination.
                if (blackboard.unitManager.currentUnit.unitClass == "ZOMBIE_TOMBBOMB")
                {
                    blackboard.unitRangeViewManager.ClearAttackTiles();
                    TileModelCollection attackTiles = blackboard.currentMatchService.currentMatch.map.grid.GetAdjacentTiles(tile.position);
                    blackboard.unitRangeViewManager.ShowAttackRange(attackTiles, tile);
                }
                
                blackboard.actionMenuManager.ShowActionMenu();

                blackboard.selectionProvider.visualUnitTileActionSignal.Dispatch(tile);
                playerPreviewingActionSignal.Dispatch();
            }
        }

        private void OnConfirmMove(TileModel tileModel)
        {
            // Confirming issues a wait command, not a separate move command; the confirmed signal
            // goes out before the command executes.
            WaitUnitPlayerCommand waitUnitPlayerCommand = blackboard.commandManager.CreateCommand<WaitUnitPlayerCommand>();
            waitUnitPlayerCommand = waitUnitPlayerCommand.Init();
            playerConfirmedActionSignal.Dispatch();
            blackboard.commandManager.ExecuteCommand(waitUnitPlayerCommand);
        }
        
        private void DisplayDeployDamage(TileModel tile)
        {
            UnitModel unit = blackboard.unitManager.currentUnit;
            AttackComponentModel attackComponent = unit.attackComponent;
            MapModel map = currentMatchService.currentMatch.map;

            // Mathf.RoundToInt rounds halves to the even integer: damage 10 at pbaoeDamagePct 0.25
            // gives 2.5, which is previewed as 2, while damage 6 at 0.25 gives 1.5, which is also
            // previewed as 2.
            int totalUnitDamage = Mathf.RoundToInt(attackComponent.damage * attackComponent.pbaoeDamagePct);
            int totalBuildingDamage = Mathf.RoundToInt(attackComponent.damage * attackComponent.pbaoeBuildingDamagePct);

            // Only the four orthogonal neighbours are in the area; diagonals never are.
            List<Point2> techList = new List<Point2>();
            techList.Add(Point2.north);
            techList.Add(Point2.south);
            techList.Add(Point2.east);
            techList.Add(Point2.west);

            TileModelCollection adjacentTiles = (TileModelCollection)map.grid.GetTilesByOffset(tile.position, techList).ToList();

            // Targets left by a previous click are cleared before this tile's area is drawn.
            blackboard.reticleVisualsManager.ClearAdditionalTargets();
            blackboard.unitRangeViewManager.ShowAoe(adjacentTiles, tile);
            
            //Show reticles
            TileModelCollection attackTiles = (TileModelCollection)adjacentTiles.Where(t => t.unit != null && t.unit.IsEnemy(unit)).ToList();
            blackboard.unitRangeViewManager.ShowAttackReticles(attackTiles, tile);

            //Show highlights
            blackboard.unitRangeViewManager.ShowConfirmHighlight(tile);
            
            //Set Unit Damage Previews
            List<UnitModel> units = adjacentTiles.Where(t => t.unit != null && t.unit.IsEnemy(unit) && !t.unit.isBuilding).Select(t => t.unit).ToList();
            // Non-building enemies get the unit total computed above; buildings get their own
            // total below, so one area can preview two different numbers.
            blackboard.reticleVisualsManager.SetDamagePreviewOnUnit(units, totalUnitDamage);

            //Set Building Damage Previews
            List<UnitModel> buildings = adjacentTiles.Where(t => t.unit != null && t.unit.IsEnemy(unit) && t.unit.isBuilding).Select(t => t.unit).ToList();
            blackboard.reticleVisualsManager.SetDamagePreviewOnUnit(buildings, totalBuildingDamage);
        }
    }
}
