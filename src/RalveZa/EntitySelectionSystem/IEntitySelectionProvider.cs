/*
 * Exposes the signals, controlling player and current selection that entity selection code reads
 * and writes. Twenty signal getters cover input, such as tile taps, drags, factory buttons,
 * superpowers, end turn and action choice, and display, such as showing or hiding factory actions,
 * unit info, loot, actions, traits and highlights. Five settable properties hold the selected
 * mediator, unit, building, loot and tile. UnselectEntity, ExecuteCommand and CleanUp are the only
 * operations.
 */
namespace RalveZa.EntitySelectionSystem
{
    public interface IEntitySelectionProvider
    {
        ClickedOutsidePlayAreaSignal clickedOutsidePlayAreaSignal { get; }
        PlayerSelectedTileSignal tileSelectedSignal { get; }
        FactoryButtonSelectedSignal factoryUnitSelectedSignal { get; }
        SuperPowerActivatedSignal superPowerActivatedSignal { get; }
        EndTurnSignal endTurnSignal { get; }
        UnitActionSelectedSignal actionSelectedSignal { get; }
        PlayerDraggedOntoTileSignal draggedOntoTileSignal { get; }
        ShowFactoryActionsSignal showFactoryActionsSignal { get; }
        HideFactoryActionsSignal hideFactoryActionsSignal { get; }
        ShowUnitInfoSignal showUnitInfoSignal { get; }
        HideUnitInfoSignal hideUnitInfoSignal { get; }
        ShowUnitInfoLootSignal showUnitInfoLootSignal { get; }
        ShowUnitActionsSignal showUnitActionsSignal { get; }
        ShowUnitTraitsSignal showUnitTraitsSignal { get; }
        HideUnitActionsSignal hideActionsSignal { get; }
        SetHighlightUnitActionSignal setHighlightUnitActionSignal { get; }
        ShowInfoUnitActionSignal showInfoUnitActionSignal { get; }
        VisualUnitSelectedSignal visualUnitSelectedSignal { get; }
        VisualUnitTileActionSignal visualUnitTileActionSignal { get; }
        VisualTileSelectedSignal visualTileSelectedSignal { get; }
        PlayerStateModel controllingPlayer { get; }
        /// <summary>
        /// These selection properties have setters, so callers can change the selection directly as
        /// well as through UnselectEntity.
        /// </summary>
        GamePieceMediator selectedGamePieceMediator { get; set; }
        UnitModel selectedUnit { get; set; }
        BuildingModel selectedBuilding { get; set; }
        LootModel selectedLoot { get; set; }
        TileModel selectedTile { get; set; }

        void UnselectEntity();
        void ExecuteCommand(IPlayerCommand command);
        void CleanUp();
    }
}
