/*
 * Base for the mediators of board pieces, holding the model each stands for, the injected unit
 * state machine and the per-piece signals the unit states listen to. OnRegister subscribes to the
 * global turn-end and visual selection signals, and OnRemove unsubscribes from them. When the
 * owner's turn ends, the machine moves to UnitFinishedTurnState unless it is already there.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace RalveZa
{
    public abstract class GamePieceMediator : Mediator
    {
        [Inject]
        public PlayerTurnEndedSignal playerTurnEnded { get; set; }

        [Inject]
        public IStateMachine<UnitStateBlackboard> unitStateMachine { get; set; }

        [Inject]
        public VisualUnitSelectedSignal visualUnitSelectedSignal { get; set; }

        public GamePieceModel associatedModel;
        public abstract void Init(GamePieceModel gamePieceModel);

        /// <summary>
        /// Each piece has its own instances, so listeners added by one piece's states never fire
        /// for another piece.
        /// </summary>
        public readonly Signal unitSelected = new Signal();
        public readonly Signal unitUnselected = new Signal();
        public readonly Signal destinationSelected = new Signal();
        public readonly Signal actionStarted = new Signal();
        public readonly Signal actionComplete = new Signal();
        public readonly Signal playerTurnStarted = new Signal();

        public override void OnRegister()
        {
            base.OnRegister();
            playerTurnEnded.AddListener(OnPlayerTurnEnded);
            visualUnitSelectedSignal.AddListener(OnVisualUnitSelected);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            // Both removals are skipped when injection has not set playerTurnEnded.
            if (playerTurnEnded != null)
            {
                playerTurnEnded.RemoveListener(OnPlayerTurnEnded);
                visualUnitSelectedSignal.RemoveListener(OnVisualUnitSelected);
            }
        }

        /// <summary>
        /// The selection of this piece's tile selects the piece.
        /// </summary>
        private void OnVisualUnitSelected(TileModel tile)
        {
            if (associatedModel != null && tile == associatedModel.currentTile)
            {
                unitSelected.Dispatch();
            }
        }

        protected virtual void OnPlayerTurnEnded(PlayerStateModel playerState)
        {
            // The owner is compared by reference with the player whose turn ended; a piece with no
            // owner never changes state here.
            if (associatedModel.owner != null && 
                playerState == associatedModel.owner && 
                !unitStateMachine.currentState.Equals<UnitFinishedTurnState>())
            {
                unitStateMachine.ChangeState<UnitFinishedTurnState>();
            }
        }
    }
}
