/*
 * A unit state that waits for the mediator's unitSelected signal, then switches to
 * UnitSelectedState. Its listener exists only between OnEnter and OnExit, and data.mediator must
 * be set before entry.
 */
using UnityEngine;

namespace RalveZa
{
	public class UnitUnselectedState : State<UnitStateBlackboard>
	{
		public UnitUnselectedState() : base()
		{
		}

	    public override void OnEnter(StateTransitionData transitionData)
	    {
	        base.OnEnter(transitionData);

	        data.mediator.unitSelected.AddListener(OnUnitSelected);
	    }

	    public override void OnExit(StateTransitionData transitionData)
	    {
	        base.OnExit(transitionData);

	        data.mediator.unitSelected.RemoveListener(OnUnitSelected);
	    }

	    private void OnUnitSelected()
        {
	        stateMachine.ChangeState<UnitSelectedState>();
        }
	}
}
