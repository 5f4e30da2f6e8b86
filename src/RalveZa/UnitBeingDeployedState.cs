
/*
 * Unit state used while a unit is being deployed. On entry it hides units whose isSenso is set.
 * For non-enemy units it also subscribes to the destination and action signals and shows the
 * movement range from the unit's current tile. OnExit undoes each of these under the same
 * conditions, and the handlers move the machine to UnitUnselectedState, UnitGhostState or
 * UnitExecutingActionState.
 */
namespace RalveZa
{

    public class UnitBeingDeployedState : State<UnitStateBlackboard>
    {
        [Inject]
        public ISwfUnitRangeGenerator unitRangeGenerator { get; set; }
        
        public override void OnEnter(StateTransitionData transitionData)
        {
            base.OnEnter(transitionData);
            // The unselect listener is added for every model, while the other two need a non-enemy
            // unit; OnExit must repeat the same tests or listeners would be left behind.
            data.mediator.unitUnselected.AddListener(OnUnselected);
            UnitModel unitModel = data.model as UnitModel;
            if (unitModel != null && unitModel.isSenso)
            {
                // A hard cast: the view must be a UnitView whenever the model is a unit with
                // isSenso set.
                UnitView unitView = (UnitView)data.view;
                unitView.SetVisibility(false);
            }

            if (unitModel != null && data.model.team != PlayerTeam.Enemy)
            {
                data.mediator.destinationSelected.AddListener(OnDestinationSelected);
                data.mediator.actionStarted.AddListener(OnActionStarted);

                UnitMediator mediator = (UnitMediator)data.mediator;
                if (mediator != null)
                {
                    var rangeView = mediator.GetComponent<UnitRangeView>();
                    // A unit with no current tile gets no range calculated or shown.
                    if(unitModel.currentTile != null)
                    {
                        //hack. I am recalculating the unit's range here, which is generally a pretty wasteful operation. There are issues with 
                        // the unit model itself not properly storing the unit's current movement range
                        unitModel.activeRange = unitRangeGenerator.GetRangePaths(unitModel, unitModel.currentTile);
                        rangeView.ShowRange(unitModel.activeRange, null, true, true);
                    }
                }
            }
        }

        public override void OnExit(StateTransitionData transitionData)
        {
            base.OnExit(transitionData);
            data.mediator.unitUnselected.RemoveListener(OnUnselected);

            UnitModel unitModel = data.model as UnitModel;
            if (unitModel != null && unitModel.isSenso)
            {
                UnitView unitView = data.view as UnitView;
                // Visibility comes back on exit, whichever state the machine moves to.
                unitView.SetVisibility(true);
            }

            if (unitModel != null && data.model.team != PlayerTeam.Enemy)
            {
                data.mediator.destinationSelected.RemoveListener(OnDestinationSelected);
                data.mediator.actionStarted.RemoveListener(OnActionStarted);

                var rangeView = data.mediator.GetComponent<UnitRangeView>();
                if (rangeView != null)
                {
                    // Both the range and the Aro display are cleared on exit.
                    rangeView.HideRange();
                    rangeView.HideAro();
                }
            }
        }

        private void OnUnselected()
        {
            stateMachine.ChangeState<UnitUnselectedState>();
        }

        private void OnDestinationSelected()
        {
            stateMachine.ChangeState<UnitGhostState>();
        }

        private void OnActionStarted()
        {
            stateMachine.ChangeState<UnitExecutingActionState>();
        }
    }
}
