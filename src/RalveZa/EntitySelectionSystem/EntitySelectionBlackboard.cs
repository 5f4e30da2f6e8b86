/*
 * Shared state for the entity-selection state machine. It holds the signals and services the
 * states use, the player whose turn is active and the current selection (game piece, unit,
 * building, loot, tile). The controller creates one instance, injects it and passes it to every
 * state. It also stores the enabled sub-machine here, so a state can drop back to unselected
 * through UnselectEntity.
 */
namespace RalveZa.EntitySelectionSystem
{
	public class EntitySelectionBlackboard : IEntitySelectionProvider
	{
		[Inject]
		public ClickedOutsidePlayAreaSignal clickedOutsidePlayAreaSignal { get; set; }

		[Inject]
		public PlayerSelectedTileSignal tileSelectedSignal { get; set; }

		[Inject]
		public EndTurnSignal endTurnSignal { get; private set; }

		[Inject]
		public PlayerDraggedOntoTileSignal draggedOntoTileSignal { get; set; }

		[Inject]
		public PlayerLongTappedTileSignal enabledLongTapSignal { get; set; }

		[Inject]
		public IPlayerCommandService playerCommandService { get; set; }

		[Inject]
		public ShowFactoryActionsSignal showFactoryActionsSignal { get; set; }

		[Inject]
		public HideFactoryActionsSignal hideFactoryActionsSignal { get; set; }

		[Inject]
		public FactoryButtonSelectedSignal factoryUnitSelectedSignal { get; set; }

		[Inject]
		public SuperPowerActivatedSignal superPowerActivatedSignal { get; set; }

		[Inject]
		public ShowUnitInfoSignal showUnitInfoSignal { get; set; }

		[Inject]
		public HideUnitInfoSignal hideUnitInfoSignal { get; set; }

		[Inject]
		public ShowUnitInfoLootSignal showUnitInfoLootSignal { get; set; }

		[Inject]
		public ShowUnitActionsSignal showUnitActionsSignal { get; set; }

		[Inject]
		public ShowUnitTraitsSignal showUnitTraitsSignal { get; set; }

		[Inject]
		public HideUnitActionsSignal hideActionsSignal { get; set; }

		[Inject] 
		public SetHighlightUnitActionSignal setHighlightUnitActionSignal { get; set; }

		[Inject]
		public ShowInfoUnitActionSignal showInfoUnitActionSignal { get; set; }

		[Inject]
		public UnitActionSelectedSignal actionSelectedSignal { get; set; }

		[Inject]
		public VisualUnitSelectedSignal visualUnitSelectedSignal { get; set; }

		[Inject]
		public VisualUnitTileActionSignal visualUnitTileActionSignal { get; set; }

		[Inject]
		public VisualTileSelectedSignal visualTileSelectedSignal { get; set; }

		/// <summary>
		/// Set by the disabled state when selection is enabled for a turn; the selected state walks
		/// this player's units on exit.
		/// </summary>
		public PlayerStateModel controllingPlayer { get; set; }

		public GamePieceMediator selectedGamePieceMediator { get; set; }

		public UnitModel selectedUnit { get; set; }

		public BuildingModel selectedBuilding { get; set; }

		public LootModel selectedLoot { get; set; }

		public TileModel selectedTile { get; set; }

		/// <summary>
		/// Assigned by the controller only after the sub-machine is built, so UnselectEntity must
		/// not run before configuration completes.
		/// </summary>
		public IStateMachine<EntitySelectionBlackboard> enabledState;
		public bool isSelectedStateTransitionAllowed = true;

		public void UnselectEntity() {
			enabledState.ChangeState<EntitySelectionEnabledUnselectedState>();
		}

		public void ExecuteCommand(IPlayerCommand command)
		{
			// Every command sent through the blackboard gets the same fixed flag value before it
			// reaches the command service.
			command.commandExecuterFlags = 20L;
			playerCommandService.Execute(command);
		}

		/// <summary>
		/// Clears only the selection; the controlling player, the state machine reference and the
		/// transition flag keep their values.
		/// </summary>
		public void CleanUp()
		{
			selectedGamePieceMediator = null;
			selectedUnit = null;
			selectedBuilding = null;
			selectedLoot = null;
			selectedTile = null;
		}
	}
}
