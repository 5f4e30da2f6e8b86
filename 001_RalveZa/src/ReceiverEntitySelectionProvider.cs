using RalveZa.EntitySelectionSystem;

namespace RalveZa
{
	/// <summary>
	/// The selection of a turn that this device only receives (the CPU's, or the remote player's):
	/// the local player may look at what is selected, but sends no command from it.
	/// </summary>
	public class ReceiverEntitySelectionProvider : IEntitySelectionProvider
	{
		[Inject]
		public ClickedOutsidePlayAreaSignal clickedOutsidePlayAreaSignal { get; set; }

		[Inject]
		public PlayerSelectedTileSignal tileSelectedSignal { get; set; }

		[Inject]
		public FactoryButtonSelectedSignal factoryUnitSelectedSignal { get; set; }

		[Inject]
		public SuperPowerActivatedSignal superPowerActivatedSignal { get; set; }

		[Inject]
		public EndTurnSignal endTurnSignal { get; set; }

		[Inject]
		public UnitActionSelectedSignal actionSelectedSignal { get; set; }

		[Inject]
		public PlayerDraggedOntoTileSignal draggedOntoTileSignal { get; set; }

		[Inject]
		public ShowFactoryActionsSignal showFactoryActionsSignal { get; set; }

		[Inject]
		public HideFactoryActionsSignal hideFactoryActionsSignal { get; set; }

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
		public VisualUnitSelectedSignal visualUnitSelectedSignal { get; set; }

		[Inject]
		public VisualUnitTileActionSignal visualUnitTileActionSignal { get; set; }

		[Inject]
		public VisualTileSelectedSignal visualTileSelectedSignal { get; set; }

		public PlayerStateModel controllingPlayer { get; set; }

		public GamePieceMediator selectedGamePieceMediator { get; set; }

		public UnitModel selectedUnit { get; set; }

		public BuildingModel selectedBuilding { get; set; }

		public LootModel selectedLoot { get; set; }

		public TileModel selectedTile { get; set; }

		public void UnselectEntity()
		{
			CleanUp();
		}

		/// <summary>
		/// The turn's commands come from its own player, so none is sent from here.
		/// </summary>
		public void ExecuteCommand(IPlayerCommand command)
		{
			Logger.Warn("A received turn sends no command: " + command);
		}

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
