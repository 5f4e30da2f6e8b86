using RalveZa.EntitySelectionSystem;

namespace RalveZa
{
    /// <summary>
    /// The remote player's turn of a synchronized match: the commands that the other device sends
    /// are executed here as they arrive; its end of turn and game over go through the unit action
    /// system's command manager (BattleNetworkMessageService), which is set up as for a local turn.
    /// </summary>
    public class SyncReceiverPlayerController : IPlayerController
    {
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        [Inject]
        public IBattleNetworkMessageService battleNetworkMessageService { get; set; }

        [Inject]
        public IPlayerControllerHelperService playerControllerHelperService { get; set; }

        [Inject]
        public UnitActionSystemController unitActionSystemController { get; set; }

        [Inject]
        public IStateMachine<EntitySelectionBlackboard> entitySelectionStateMachine { get; set; }

        public void Start(MatchModel match, PlayerStateModel player)
        {
            playerCommandService.SetCommandContainer(match.turnActions);
            unitActionSystemController.Setup(entitySelectionStateMachine.data);
            battleNetworkMessageService.executeCommandSignal.AddListener(OnExecuteCommand);
        }

        public void Stop()
        {
            battleNetworkMessageService.executeCommandSignal.RemoveListener(OnExecuteCommand);
            playerControllerHelperService.ClearVisaulSyncMessageQueue();
            unitActionSystemController.Stop();
        }

        private void OnExecuteCommand(IPlayerCommand command)
        {
            playerCommandService.Execute(command);
        }
    }
}
