
namespace RalveZa
{
    public class ExecuteNewTurnCommand : strange.extensions.command.impl.Command
    {
        [Inject] public IPlayerCommandService playerCommandService { get; set; }
        [Inject] public IStateMachine<BattleFlowBlackboard> battleFlowStateMachine { get; set; }

        [Inject] public TransitionToMatchGameplaySignal transitionToMatchGameplaySignal { get; set; }

        public ExecuteNewTurnCommand()
        {
        }

        public override void Execute()
        {
            //HACK (kinda-sorta) this is for tutorial 2 - don't run a new turn command when we're loading the match initially 
            //(the turn already started and was deserialized from the server).  We just want to execute the success callbacks
            //(see below) from the signals that this command normally dispatches, namely TransitionToMatchGameplaySignal.
            //even if the tutorial changes, this probably wasn't the correct way to do this anyway.
            if (battleFlowStateMachine.currentState is BattleFlowStartNewTurnState)
            {
                BattleFlowBlackboard blackboard = (battleFlowStateMachine.currentState as BattleFlowStartNewTurnState).data;
                if (blackboard != null && blackboard.skipStartTurnCommand)
                {
                    transitionToMatchGameplaySignal.Dispatch();
                    return;
                }
            }

            IPlayerCommand playerCommand = playerCommandService.CreatePlayerCommand<StartNewTurnPlayerCommand>();
            playerCommandService.Execute(
                playerCommand,
                new PlayerCommandServiceCallback(
                    delegate (IPlayerCommand cmd)
                    {
                        Release();
                    }), store: false);

            // Retained until the player command's callback releases it.
            Retain();
        }
    }
}
