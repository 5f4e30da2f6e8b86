
/*
 * Waits while a piece's command runs and, when the mediator dispatches actionComplete, moves the
 * state machine to UnitFinishedTurnState.
 */
namespace RalveZa
{
    /// <summary>
    /// State while a command runs; the completed action always ends the piece's turn.
    /// </summary>
    public class UnitExecutingActionState : State<UnitStateBlackboard>
    {
        [Inject]
        public IAudioService audioService { get; set; }

        public override void OnEnter(StateTransitionData transitionData)
        {
            base.OnEnter(transitionData);
            // OnExit removes this listener, so a completion dispatched after leaving the state
            // does not trigger a second change.
            data.mediator.actionComplete.AddListener(OnExecuteCommandEnd);
        }

        public override void OnExit(StateTransitionData transitionData)
        {
            base.OnExit(transitionData);
            data.mediator.actionComplete.RemoveListener(OnExecuteCommandEnd);
        }

        private void OnExecuteCommandEnd()
        {
            stateMachine.ChangeState<UnitFinishedTurnState>();
        }
    }
}
