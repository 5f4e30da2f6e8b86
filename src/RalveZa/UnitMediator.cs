/*
 * Mediator that connects a unit's view to a per-unit state machine and to match-wide signals. Init
 * builds a shared blackboard holding the model, the view and this mediator, and registers the unit
 * states; only the ghost and executing-action states get AddFrom entries. The machine starts in
 * the waiting-turn-start state, and the view is then initialized with the model cast to UnitModel.
 * OnRegister connects the mediator's own public signals, plus the injected long-tap and new-turn
 * signals, to handlers that reposition the view or switch states. OnRemove disconnects them.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace RalveZa {
	public class UnitMediator : GamePieceMediator {
		[Inject]
		public UnitView view { get; set; }

		[Inject]
		public PlayerLongTappedTileSignal tileLongTapped { get; set; }

		[Inject]
		public IMatchCameraService matchCameraService { get; set; }

		[Inject]
		public StartNewTurnSequenceCompleteSignal startNewTurnSequenceCompleteSignal { get; set; }

		public readonly Signal resetPosition = new Signal();
		public readonly Signal ghostReachedDestination = new Signal();
		public readonly Signal<bool> unitUnloaded = new Signal<bool>();
		public readonly Signal unitLaunched = new Signal();
		public readonly Signal<TileModel> forceLocation = new Signal<TileModel>();
		public readonly Signal<bool> tapAndHold = new Signal<bool>();

		public override void Init(GamePieceModel unitModel)
		{
			associatedModel = unitModel;

			var blackBoard = new UnitStateBlackboard();
			blackBoard.model = associatedModel;
			blackBoard.view = view;
			blackBoard.mediator = this;

			// Cleared first, so calling Init again starts from an empty set of states.
			this.unitStateMachine.Clear();
			this.unitStateMachine.AddState<UnitWaitingTurnStartState>(blackBoard);
			this.unitStateMachine.AddState<UnitBeingDeployedState>(blackBoard);
			this.unitStateMachine.AddState<UnitUnselectedState>(blackBoard); // traversable
			this.unitStateMachine.AddState<UnitShowAttackRangeState>(blackBoard); // traversable
			this.unitStateMachine.AddState<UnitSelectedState>(blackBoard); // traversable
            this.unitStateMachine.AddState<UnitGhostState>(blackBoard).AddFrom<UnitSelectedState>(); // traversable
			this.unitStateMachine.AddState<UnitExecutingActionState>(blackBoard).AddFrom<UnitGhostState>().AddFrom<UnitSelectedState>().AddFrom<UnitBeingDeployedState>();
			this.unitStateMachine.AddState<UnitFinishedTurnState>(blackBoard);

			this.unitStateMachine.SetInitialState<UnitWaitingTurnStartState>();
			this.unitStateMachine.Start();

			// Throws InvalidCastException if the model passed to Init is not a UnitModel.
			var blackBoardModel = (UnitModel) associatedModel;
			view.Init(blackBoardModel);
		}

		public override void OnRegister ()
		{
			base.OnRegister();
			resetPosition.AddListener(OnResetPosition);
			unitUnloaded.AddListener(OnUnitUnloaded);
			unitLaunched.AddListener(OnUnitLaunched);
			forceLocation.AddListener(OnForceLocation);
			tileLongTapped.AddListener(ShowAttackRange);
			startNewTurnSequenceCompleteSignal.AddListener(OnStartNewTurn);
		}

		public override void OnRemove ()
		{
			base.OnRemove();
			resetPosition.RemoveListener(OnResetPosition);
			unitUnloaded.RemoveListener(OnUnitUnloaded);
			unitLaunched.RemoveListener(OnUnitLaunched);
			forceLocation.RemoveListener(OnForceLocation);
			// Only the injected signals are null-checked here; the mediator's own signals are
			// readonly fields created with the instance.
			if(tileLongTapped != null) {
				tileLongTapped.RemoveListener(ShowAttackRange);
			}
			if(startNewTurnSequenceCompleteSignal != null) {
				startNewTurnSequenceCompleteSignal.RemoveListener(OnStartNewTurn);
			}
		}

		private void ShowAttackRange(TileModel tile, bool isDown){
			// Long taps on other tiles are ignored. A press enters the attack-range state unless
			// it is already active, and a release only dispatches tapAndHold(false).
			if(this.associatedModel.currentTile == tile){
				if(isDown){
					if(!(this.unitStateMachine.currentState is UnitShowAttackRangeState)){
						this.unitStateMachine.ChangeState<UnitShowAttackRangeState>();
					}
				} else {
					tapAndHold.Dispatch(false);
				}
			}
		}

		private void OnResetPosition()
		{
			view.SetPosition(associatedModel.currentTile);
		}

		private void OnForceLocation(TileModel tile)
		{
			view.SetPosition(tile);
		}

		private void OnUnitUnloaded(bool movedThisTurn)
		{
			view.SetPosition(associatedModel.currentTile);
			// only go back to selected state if we're loading a fresh unit, not redeploying
			if (!movedThisTurn)
			{
				unitStateMachine.ChangeState<UnitUnselectedState>();
			}
		}

		private void OnUnitLaunched()
		{
			// The view is snapped back to the model's tile before the unit becomes selected again.
			OnResetPosition();
			unitStateMachine.ChangeState<UnitSelectedState>();
		}

		private void OnStartNewTurn()
		{
			view.SetEntrenchedState(false);
		}

		public void FaceTeamDirection()
		{
			view.FaceTeamDirection();
		}

		public void FaceTowardsPosition(Vector3 position)
		{
			view.FaceTowardsPosition(position);
		}

		public void FocusCameraOnUnit()
		{
			// The coroutine runs on this mediator and centers the camera on a one-tile array
			// holding the unit's current tile.
			StartCoroutine(matchCameraService.CenterOntoCoroutine(new TileModel[] { associatedModel.currentTile }));
		}

		void OnDestroy(){
			// Calls the base OnRemove directly, so the listener removals in this class's own
			// OnRemove are not run from here before the state machine is stopped.
			base.OnRemove();
			if(unitStateMachine != null) {
				unitStateMachine.Stop();
			}
		}
	}
}
