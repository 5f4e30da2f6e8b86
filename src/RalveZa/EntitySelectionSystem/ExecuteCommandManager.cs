/*
 * Creates and runs player commands for the selection system. ExecuteCommand does nothing during
 * the AI turn. Otherwise it announces the start, copies the planned movement path into move-or-act
 * commands, hands the command to the selection provider, and then either keeps the selected unit
 * ready and re-selects its tile or unselects the entity.
 */
using strange.extensions.signal.impl;

namespace RalveZa.EntitySelectionSystem
{
    public class ExecuteCommandManager : MoveOrActionManager
    {
        public Signal onCommandBegunExecuting = new Signal();

        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        [Inject]
        public SetUnitReadyStateSignal setUnitReadyStateSignal { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        public ExecuteCommandManager() : base()
        {
        }

        public override void CleanUp()
        {
            base.CleanUp();

            // Replacing the signal drops every listener added to onCommandBegunExecuting since the
            // last CleanUp.
            onCommandBegunExecuting = new Signal();
        }

        public T CreateCommand<T>() where T : IPlayerCommand, new()
        {
            return playerCommandService.CreatePlayerCommand<T>();
        }

        /// <summary>
        /// Passing true for ignoreSetMoveCommand skips the path copy and leaves the command's
        /// movement as the caller set it.
        /// </summary>
        public void ExecuteCommand(IPlayerCommand command, bool ignoreSetMoveCommand = false)
        {
            if (currentMatchService.IsAITurn())
            {
                return;
            }

            onCommandBegunExecuting.Dispatch();

            // Movement
            if (!ignoreSetMoveCommand)
            {
                // The path is copied only into BaseMoveOrActUnitPlayerCommand instances, and only
                // while the unit manager has a current unit.
                if ((command as BaseMoveOrActUnitPlayerCommand) is BaseMoveOrActUnitPlayerCommand moveOrActUnitPlayerCommand && blackboard.unitManager.currentUnit != null)
                {
                    blackboard.movementPathManager.SetMovementToCommand(moveOrActUnitPlayerCommand);
                }
            }

            blackboard.selectionProvider.ExecuteCommand(command);

            // HACK - Active actions stays open for users too long (known issue) this is a temporary fix.
            UnitModel unit = blackboard.selectionProvider.selectedUnit;
            // The selected unit is read after the provider's ExecuteCommand call. An end-turn
            // command always leads to unselecting.
            if (unit != null && !unit.isExhausted() && !(command is EndTurnPlayerCommand))
            {
                setUnitReadyStateSignal.Dispatch(unit, true);
                blackboard.NewTileClicked(unit.currentTile);
            }
            else
            {
                blackboard.selectionProvider.UnselectEntity();
            }
        }
    }
}
