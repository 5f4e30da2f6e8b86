namespace RalveZa.EntitySelectionSystem
{
    /// <summary>
    /// The unit the selection works on: the selected unit, or a unit being deployed from the
    /// selected building. A deploy creates the unit on the building's tile through a player
    /// command, undone by CleanUp unless KeepUnit was called once the player's next command began,
    /// and gives it the range where it may be placed.
    /// </summary>
    public class UnitManager : MoveOrActionManager
    {
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        [Inject]
        public ISwfUnitRangeGenerator unitRangeGenerator { get; set; }

        private CreateUnitPlayerCommand deployCommand;

        public UnitModel tempDeployUnit { get; private set; }

        /// <summary>
        /// The building unit that deploys tempDeployUnit.
        /// </summary>
        public UnitModel tempDeployUnitBuilding { get; private set; }

        public UnitModel bbSelectedUnit
        {
            get { return blackboard.selectionProvider.selectedUnit; }
        }

        public UnitModel currentUnit
        {
            get { return tempDeployUnit ?? bbSelectedUnit; }
        }

        public void CreateDeployUnit(UnitModel unit)
        {
            BuildingModel building = blackboard.selectionProvider.selectedBuilding;
            deployCommand = playerCommandService.CreatePlayerCommand<CreateUnitPlayerCommand>();
            deployCommand.Init(unit.id, unit.selectedOrDefaultSkin, building.currentTile.uid, true);
            playerCommandService.Execute(deployCommand);
            tempDeployUnit = deployCommand.commandResult != null ? deployCommand.commandResult.unitCreated : null;
            tempDeployUnitBuilding = tempDeployUnit != null ? building.associatedUnitBuilding : null;
            // The tiles it may be placed on: its range from the building, by its deploy component.
            if (tempDeployUnit != null)
            {
                tempDeployUnit.activeRange = unitRangeGenerator.GetRangePaths(tempDeployUnit, tempDeployUnit.currentTile, tempDeployUnit.GetComponent<UnitDeployComponentModel>());
            }
        }

        /// <summary>
        /// The deployed unit stays on the board; CleanUp then only lets go of it.
        /// </summary>
        public void KeepUnit()
        {
            deployCommand = null;
        }

        public override void CleanUp()
        {
            base.CleanUp();
            if (deployCommand != null && tempDeployUnit != null)
            {
                playerCommandService.Undo(deployCommand);
            }
            deployCommand = null;
            tempDeployUnit = null;
            tempDeployUnitBuilding = null;
        }
    }
}
