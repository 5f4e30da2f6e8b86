/*
 * Runs a two-tap teleport picker that does not derive from the component-action base. Init selects
 * the first player state's HQ, makes every non-building unit tile tappable and highlights those
 * tiles. Tapping one stores that unit in selectedUnit and switches the tap targets to all map
 * tiles. Tapping a destination then executes a teleport command for the stored unit and tile. Each
 * step replaces the tile listeners wholesale and pushes a fresh highlight layer.
 */
using System.Linq;

namespace RalveZa.EntitySelectionSystem
{
    public class SuperPowerTeleportCommandAction
    {
        /// <summary>
        /// Set only by OnPickUnitToMove; OnPickedDestination reads it.
        /// </summary>
        public UnitModel selectedUnit = null;

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public UnitActionSystemController blackboard { get; set; }

        [Inject]
        public TileSelectedSignal tileSelectedSignal { get; set; }

        public void Init()
        {
            // Always the player state at index 0, whichever side is controlling.
            var playerState = currentMatchService.currentMatch.state.playerStates[0];

            BuildingModel playerHQ = playerState.buildings.Find(building => building.id == "hq");
            tileSelectedSignal.Dispatch(playerHQ.associatedUnitBuilding.currentTile);

            blackboard.SetupSelectedUnit(playerHQ.associatedUnitBuilding.currentTile, forceSensoDeploy: false);

            GridModel grid = currentMatchService.currentMatch.map.grid;

            TileModelCollection allTiles = grid.GetAllTiles();
            // Units of every owner are included; only buildings are left out.
            TileModelCollection unitTiles = (TileModelCollection)allTiles.Where(t => t.unit != null && !t.unit.isBuilding).ToList();

            //Set only unit tiles as tappable.
            blackboard.tileClickManager.tileClickedSignal.AddListener(OnTileClicked);

            // Existing per-tile listeners are dropped so only the unit tiles respond.
            blackboard.tileClickManager.ClearTileListeners();
            blackboard.tileClickManager.AddTileListener(unitTiles, OnPickUnitToMove);

            //Show unit tiles (HIGHLIGHTS)
            blackboard.unitRangeViewManager.PushHighlights();
            // The first unit tile serves as the highlight origin.
            blackboard.unitRangeViewManager.SetLoadHightlights(unitTiles, unitTiles[0]);
        }

        private void OnPickUnitToMove(TileModel tile)
        {
            GridModel grid = currentMatchService.currentMatch.map.grid;
            TileModelCollection allTiles = grid.GetAllTiles();

            selectedUnit = tile.unit;

            //Set all tiles as tappable.
            blackboard.tileClickManager.ClearTileListeners();
            // Every tile becomes a destination, including occupied tiles and the unit's own tile.
            blackboard.tileClickManager.AddTileListener(allTiles, OnPickedDestination);

            //Show where the unit can move
            blackboard.unitRangeViewManager.PushHighlights();
            blackboard.unitRangeViewManager.SetMovementRange(allTiles, allTiles[0]);
        }

        private void OnPickedDestination(TileModel tile)
        {
            //Execute teleport command
            SuperPowerTeleportPlayerCommand command = blackboard.commandManager.CreateCommand<SuperPowerTeleportPlayerCommand>();
            command.Init(selectedUnit.uid, tile.uid);
            // Listeners are cleared before executing, so no tile still routes to this picker when
            // the command runs.
            blackboard.tileClickManager.ClearTileListeners();
            blackboard.commandManager.ExecuteCommand(command);
        }


        private void OnTileClicked(TileModel tile)
        {
        }
    }
}
