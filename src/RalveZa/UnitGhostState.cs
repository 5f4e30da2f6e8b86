/*
 * Unit state while a ghost of the unit moves to a chosen destination. It listens for the movement
 * view's completed move and then dispatches the mediator's ghostReachedDestination. An action
 * start moves the machine to UnitExecutingActionState, and an unselect moves it to
 * UnitUnselectedState.
 */
using UnityEngine;

namespace RalveZa
{
    public class UnitGhostState : State<UnitStateBlackboard>
    {
        public override void OnEnter(StateTransitionData transitionData)
        {
            base.OnEnter(transitionData);
            var unitMovementView = data.mediator.GetComponent<UnitMovementView>();
            // This listener is removed when the ghost arrives, or in OnExit when leaving
            // early.
            unitMovementView.completedMoveSignal.AddListener(OnGhostReachedDestination);
            
            data.mediator.actionStarted.AddListener(OnActionStarted);
            data.mediator.unitUnselected.AddListener(OnUnselected);
        }

        public override void OnExit(StateTransitionData transitionData)
        {
            base.OnExit(transitionData);
            data.mediator.GetComponent<UnitMovementView>().completedMoveSignal.RemoveListener(OnGhostReachedDestination);
            data.mediator.actionStarted.RemoveListener(OnActionStarted);
            data.mediator.unitUnselected.RemoveListener(OnUnselected);
        }

        private void OnGhostReachedDestination()
        {
            // A hard cast: this state expects the mediator to be a UnitMediator.
            UnitMediator unitMediator = (UnitMediator)data.mediator;
            
            //For cases when unit moves within current tile and start position is also the final
            UnitMovementView movementView = unitMediator.GetComponent<UnitMovementView>();
            movementView.completedMoveSignal.RemoveListener(OnGhostReachedDestination);
            // Reaching the destination does not change state; the machine stays here until an
            // action starts or the unit is unselected.
            unitMediator.ghostReachedDestination.Dispatch();
        }

        private void OnActionStarted()
        {
            stateMachine.ChangeState<UnitExecutingActionState>();
        }

        private void OnUnselected()
        {
            stateMachine.ChangeState<UnitUnselectedState>();
        }
    }
}
