/*
 * Builds and starts the battle flow state machine. It registers every battle flow state with one
 * shared blackboard and uses AddFrom to name source states for some of them. It then sets the
 * initializing state as the starting state and starts the machine.
 */
using strange.extensions.command.impl;
using RalveZa;

public class InitializeBattleFlowCommand : Command
{
    [Inject]
    public IStateMachine<BattleFlowBlackboard> battleFlowStateMachine { get; set; }

    public override void Execute()
    {
        // One blackboard instance is passed to every state, so all states share the same battle
        // flow data.
        var blackBoard = new BattleFlowBlackboard();
        battleFlowStateMachine.AddState<BattleFlowInitializingState>(blackBoard);
        // Each AddFrom chain names other states as sources for the state just added; states with
        // no chain, such as BattleFlowStartNewTurnState, get no AddFrom entries here.
        battleFlowStateMachine.AddState<BattleFlowInitMatchState>(blackBoard)
            .AddFrom<BattleFlowInitSceneState>()
            .AddFrom<BattleFlowPlayerTurnState>()
            .AddFrom<BattleFlowPlayerSetupState>();
        battleFlowStateMachine.AddState<BattleFlowStartNewTurnState>(blackBoard);
        battleFlowStateMachine.AddState<BattleFlowPlayerTurnState>(blackBoard);
        battleFlowStateMachine.AddState<BattleFlowPlayerTurnEndedState>(blackBoard)
            .AddFrom<BattleFlowPlayerTurnState>()
            .AddFrom<BattleFlowStartNewTurnState>()
            .AddFrom<BattleFlowGameOverState>();
        battleFlowStateMachine.AddState<BattleFlowUpdateMatchState>(blackBoard)
            .AddFrom<BattleFlowPlayerTurnEndedState>();
        battleFlowStateMachine.AddState<BattleFlowGameOverState>(blackBoard);
        battleFlowStateMachine.AddState<BattleFlowPlaybackState>(blackBoard)
            .AddFrom<BattleFlowInitMatchState>();
        battleFlowStateMachine.AddState<BattleFlowPlayerSetupState>(blackBoard);
        // This state lists four sources, including BattleFlowResyncState and
        // BattleFlowPlayerSetupWaitState, which are only registered further down.
        battleFlowStateMachine.AddState<BattleFlowInitSceneState>(blackBoard)
            .AddFrom<BattleFlowInitializingState>()
            .AddFrom<BattleFlowResyncState>()
            .AddFrom<BattleFlowPlayerSetupState>()
            .AddFrom<BattleFlowPlayerSetupWaitState>();
        battleFlowStateMachine.AddState<BattleFlowSyncMatchDataState>(blackBoard)
            .AddFrom<BattleFlowPlayerTurnEndedState>();
        battleFlowStateMachine.AddState<BattleFlowPlayerSetupWaitState>(blackBoard)
            .AddFrom<BattleFlowPlayerSetupState>();
        battleFlowStateMachine.AddState<BattleFlowResyncState>(blackBoard);

        // Set after every state is registered and before Start, so the machine begins in
        // BattleFlowInitializingState.
        battleFlowStateMachine.SetInitialState<BattleFlowInitializingState>();
        battleFlowStateMachine.Start();
    }
}
