
namespace RalveZa
{
    /// <summary>
    /// Shows a unit's threat range while tap-and-hold lasts, then returns to the state it came
    /// from.
    /// </summary>
    public class UnitShowAttackRangeState : State<UnitStateBlackboard>
    {
        [Inject]
        public ISwfUnitRangeGenerator unitRangeGenerator { get; set; }

        [Inject]
        public IUnitThreatRangeService unitThreatRangeService { get; set; }

        private IState enteredState;

        public override void OnEnter(StateTransitionData transitionData)
        {
            base.OnEnter(transitionData);
            // The previous state is stored so release can return there instead of to a fixed
            // state.
            enteredState = transitionData.fromState;

            UnitMediator mediator = (UnitMediator)data.mediator;
            UnitModel unitModel = (UnitModel)data.model;

            if (unitModel.currentTile != null)
            {
                // Unlike the selected state, an existing activeRange is reused and only built when
                // missing.
                if (unitModel.activeRange == null)
                {
                    unitModel.activeRange = unitRangeGenerator.GetRangePaths(unitModel, unitModel.currentTile);
                }

                unitThreatRangeService.ShowThreatRange(unitModel.activeRange);
            }

            mediator.tapAndHold.AddListener(OnTapAndHold);
        }

        void OnTapAndHold(bool state)
        {
            // Only the release (false) ends the display; a true value leaves the state as it is.
            if (!state)
            {
                stateMachine.ChangeState(enteredState.id);
            }
        }

        public override void OnExit(StateTransitionData transitionData)
        {
            base.OnExit(transitionData);
            
            unitThreatRangeService.HideRange();
            
            UnitMediator mediator = (UnitMediator)data.mediator;
            mediator.tapAndHold.RemoveListener(OnTapAndHold);
        }
    }
}
