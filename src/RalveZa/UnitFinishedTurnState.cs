
/*
 * Unit state for a piece whose turn is over. It reports unit pieces as having finished all moves,
 * then waits for the mediator's playerTurnStarted signal before returning to UnitUnselectedState.
 * Buildings pass straight through to UnitUnselectedState on entry.
 */
namespace RalveZa
{
    public class UnitFinishedTurnState : State<UnitStateBlackboard>
    {
        [Inject]
        public UnitFinishedAllMovesSignal unitFinishedAllMovesSignal { get; set; }

        public override void OnEnter(StateTransitionData transitionData)
        {
            base.OnEnter(transitionData);
            data.mediator.playerTurnStarted.AddListener(OnPlayerTurnEnded);

            UnitModel unitModel = data.mediator.associatedModel as UnitModel;

            if (unitModel != null)
            {
                unitFinishedAllMovesSignal.Dispatch(unitModel, true);
            }

            if (data.mediator.associatedModel is BuildingModel)
            {
                // This change happens inside OnEnter after the listener is added, so OnExit
                // removes that listener again.
                stateMachine.ChangeState<UnitUnselectedState>();
            }
        }

        public override void OnExit(StateTransitionData transitionData)
        {
            base.OnExit(transitionData);
            data.mediator.playerTurnStarted.RemoveListener(OnPlayerTurnEnded);
        }

        private void OnPlayerTurnEnded()
        {
            stateMachine.ChangeState<UnitUnselectedState>();
        }
    }
}
