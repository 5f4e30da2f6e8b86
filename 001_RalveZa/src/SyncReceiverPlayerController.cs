namespace RalveZa
{
    /// <summary>
    /// The remote player's turn of a synchronized match: the commands that the other device sends
    /// are executed here as they arrive.
    /// </summary>
    public class SyncReceiverPlayerController : IPlayerController
    {
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        [Inject]
        public IBattleNetworkMessageService battleNetworkMessageService { get; set; }

        [Inject]
        public IPlayerControllerHelperService playerControllerHelperService { get; set; }

        public void Start(MatchModel match, PlayerStateModel player)
        {
            playerCommandService.SetCommandContainer(match.turnActions);
            battleNetworkMessageService.executeCommandSignal.AddListener(OnExecuteCommand);
        }

        public void Stop()
        {
            battleNetworkMessageService.executeCommandSignal.RemoveListener(OnExecuteCommand);
            playerControllerHelperService.ClearVisaulSyncMessageQueue();
        }

        private void OnExecuteCommand(IPlayerCommand command)
        {
            playerCommandService.Execute(command);
        }
    }
}
