/*
 * Idle state of the selection machine. While current, it listens for the enable signal; on
 * dispatch it stores the player as controlling player and switches to the enabled sub-machine.
 */
namespace RalveZa.EntitySelectionSystem
{
	public class EntitySelectionDisabledState : State<EntitySelectionBlackboard>
	{
		[Inject]
		public EnableEntitySelectionControllerSignal enableControllerSignal { get; set; }

		public override void OnEnter(StateTransitionData transitionData)
		{
			base.OnEnter(transitionData);
			// The listener exists only between enter and exit, so enable signals sent in other
			// states are ignored here.
			enableControllerSignal.AddListener(OnNewTurnStarted);
		}

		public override void OnExit(StateTransitionData transitionData)
		{
			base.OnExit(transitionData);
			enableControllerSignal.RemoveListener(OnNewTurnStarted);
		}

		private void OnNewTurnStarted(PlayerStateModel player)
		{
			data.controllingPlayer = player;
			stateMachine.ChangeState<EntitySelectionEnabledStateMachine>();
		}
	}
}
