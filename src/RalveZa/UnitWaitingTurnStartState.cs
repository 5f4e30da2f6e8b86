/*
 * A unit state that waits for the mediator's playerTurnStarted signal, then moves the unit to
 * UnitUnselectedState. The listener is added on entry and removed on exit, so a state that is no
 * longer current cannot cause the change; data.mediator must be set before entering.
 */
namespace RalveZa
{
    public class UnitWaitingTurnStartState : State<UnitStateBlackboard>
    {
        public UnitWaitingTurnStartState() : base()
        {
        }

        public override void OnEnter(StateTransitionData transitionData)
        {
            base.OnEnter(transitionData);

            data.mediator.playerTurnStarted.AddListener(OnPlayerStarted);
        }

        public override void OnExit(StateTransitionData transitionData)
        {
            base.OnExit(transitionData);

            data.mediator.playerTurnStarted.RemoveListener(OnPlayerStarted);
        }

        private void OnPlayerStarted()
        {
            stateMachine.ChangeState<UnitUnselectedState>();
        }
    }
}
