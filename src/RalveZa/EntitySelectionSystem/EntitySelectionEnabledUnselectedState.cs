namespace RalveZa.EntitySelectionSystem
{
	/// <summary>
	/// Nothing is selected: a tap on a unit, building or loot selects it and moves to the selected
	/// state, while transitions are allowed; a tap elsewhere only shows the tile.
	/// </summary>
	public class EntitySelectionEnabledUnselectedState : State<EntitySelectionBlackboard>
	{
		[Inject]
		public UnitActionSystemController unitActionSystemController { get; set; }

		public override void OnEnter(StateTransitionData transitionData)
		{
			base.OnEnter(transitionData);
			data.tileSelectedSignal.AddListener(OnTileSelected);
		}

		public override void OnExit(StateTransitionData transitionData)
		{
			base.OnExit(transitionData);
			data.tileSelectedSignal.RemoveListener(OnTileSelected);
		}

		private void OnTileSelected(TileModel tile)
		{
			if (!data.isSelectedStateTransitionAllowed)
			{
				return;
			}
			if (unitActionSystemController.SetupSelectedUnit(tile))
			{
				data.selectedTile = tile;
				stateMachine.ChangeState<EntitySelectionEnabledSelectedState>();
			}
			else
			{
				data.visualTileSelectedSignal.Dispatch(tile);
			}
		}
	}
}
