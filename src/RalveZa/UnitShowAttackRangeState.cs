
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
                // Built from where the unit stands now, as the selected state does: a range kept from
                // before a move (the selection's, or the CPU's turn start) would show it from there.
                unitModel.activeRange = unitRangeGenerator.GetRangePaths(unitModel, unitModel.currentTile);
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
