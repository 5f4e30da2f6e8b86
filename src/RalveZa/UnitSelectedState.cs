
/*
 * Unit state for a selected unit. For non-enemy units it shows the movement range from the unit's
 * current tile and listens for a destination or an action, moving the machine to UnitGhostState or
 * UnitExecutingActionState. An unselect returns any model to UnitUnselectedState. OnExit removes
 * the listeners and hides the range under the same tests as OnEnter.
 */
namespace RalveZa
{
    public class UnitSelectedState : State<UnitStateBlackboard>
    {
        [Inject]
        public ISwfUnitRangeGenerator unitRangeGenerator { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }
        
        public override void OnEnter(StateTransitionData transitionData)
        {
            base.OnEnter(transitionData);
            data.mediator.unitUnselected.AddListener(OnUnselected);
            UnitModel unitModel = data.model as UnitModel;

            // Enemy units and models that are not units get only the unselect listener.
            if (unitModel != null && data.model.team != PlayerTeam.Enemy)
            {
                data.mediator.destinationSelected.AddListener(OnDestinationSelected);
                data.mediator.actionStarted.AddListener(OnActionStarted);

                // The as cast means a mediator that is not a UnitMediator gets no range shown,
                // while the listeners above stay in place.
                UnitMediator mediator = data.mediator as UnitMediator;
                if (mediator != null)
                {
                    var rangeView = mediator.GetComponent<UnitRangeView>();
                    // No range is computed or shown for a unit without a current tile.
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
            if (unitModel != null && data.model.team != PlayerTeam.Enemy)
            {
                data.mediator.destinationSelected.RemoveListener(OnDestinationSelected);
                data.mediator.actionStarted.RemoveListener(OnActionStarted);

                // The range view is looked up again and checked for null, so the exit steps run
                // even when no range was shown.
                var rangeView = data.mediator.GetComponent<UnitRangeView>();
                if (rangeView != null)
                {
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
