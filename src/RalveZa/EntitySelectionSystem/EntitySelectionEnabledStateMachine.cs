namespace RalveZa.EntitySelectionSystem
{
	/// <summary>
	/// The enabled half of the selection, a machine of its own (unselected, selected). While it
	/// runs, the player's taps on the board reach the selection as the Player* signals;
	/// DisableEntitySelectionSignal returns the selection to its disabled state.
	/// </summary>
	public class EntitySelectionEnabledStateMachine : GameStateMachine<EntitySelectionBlackboard>, IStateMachine<EntitySelectionBlackboard>
	{
		[Inject]
		public TileSelectedSignal tileSelectedSignal { get; set; }

		[Inject]
		public TileLongTappedSignal tileLongTappedSignal { get; set; }

		[Inject]
		public DisableEntitySelectionSignal disableEntitySelectionSignal { get; set; }

		/// <summary>
		/// Adds a state made elsewhere, such as the selected state, a component of the controller.
		/// </summary>
		public TState AddState<TState>(TState state, EntitySelectionBlackboard stateData) where TState : IState<EntitySelectionBlackboard>
		{
			return (TState)base.AddState((IState<EntitySelectionBlackboard>)state, stateData);
		}

		/// <summary>
		/// A stopped machine enters no state: UnselectEntity, after a command that ended the turn, finds it stopped.
		/// </summary>
		public new void ChangeState<TState>() where TState : IState
		{
			if (isRunning)
			{
				base.ChangeState<TState>();
			}
		}

		public override void OnEnter(StateTransitionData transitionData)
		{
			base.OnEnter(transitionData);
			tileSelectedSignal.AddListener(OnTileSelected);
			tileLongTappedSignal.AddListener(OnTileLongTapped);
			disableEntitySelectionSignal.AddListener(OnDisableEntitySelection);
			Start();
		}

		public override void OnExit(StateTransitionData transitionData)
		{
			base.OnExit(transitionData);
			tileSelectedSignal.RemoveListener(OnTileSelected);
			tileLongTappedSignal.RemoveListener(OnTileLongTapped);
			disableEntitySelectionSignal.RemoveListener(OnDisableEntitySelection);
			Stop();
		}

		private void OnTileSelected(TileModel tile)
		{
			data.tileSelectedSignal.Dispatch(tile);
		}

		private void OnTileLongTapped(TileModel tile, bool started)
		{
			data.enabledLongTapSignal.Dispatch(tile, started);
		}

		private void OnDisableEntitySelection()
		{
			stateMachine.ChangeState<EntitySelectionDisabledState>();
		}
	}
}
