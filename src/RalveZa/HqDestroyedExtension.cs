
/*
 * Ends the match when a headquarters building is destroyed. OnUnitKilled listens to the
 * unit-killed extension signal from Init until CleanUp. For a building whose unitClass is "HQ", it
 * gives the win to the owner's opponent by appending a GameOverPlayerCommand to the result. It
 * also stores the victory camera delay and the destroyed unit on that result for later readers.
 */
namespace RalveZa
{
    [PlayerCommandExtension("hq_destroyed")]
    public class HqDestroyedExtension : PlayerCommandExtension
    {
        private const float VICTORY_CAMERA_COMMAND_DELAY = 1f;
        
        [Inject]
        public OnUnitKilledModelExtensionPoint onUnitKilledModelExtensionPoint { get; set; }
        
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        public override void Init()
        {
            onUnitKilledModelExtensionPoint.AddListener(OnUnitKilled);
        }

        public override void CleanUp()
        {
            onUnitKilledModelExtensionPoint.RemoveListener(OnUnitKilled);
        }

        private void OnUnitKilled(UnitModel unitKilled, IPlayerCommandResult cmd, PlayerCommandResultExtensionData data)
        {
            if (unitKilled.isBuilding && unitKilled.unitClass == "HQ")
            {
                PlayerStateModel winner = match.state.playerStates.GetOpponent(unitKilled.owner);
                GameOverPlayerCommand gameOverCommand = playerCommandService.CreatePlayerCommand<GameOverPlayerCommand>();
                gameOverCommand.Init(winner.id, GameOverReason.HostileTakeover);
                // The game-over is added as a sub-command rather than replacing anything, so the
                // killing command is kept and the game-over travels with its result.
                cmd.subCommands.Add(gameOverCommand);
                
                // Store extension data
                cmd.extensionData.StoreCustomData(HqDestroyedExtensionKeys.visualDelay, VICTORY_CAMERA_COMMAND_DELAY);
                cmd.extensionData.StoreCustomData(HqDestroyedExtensionKeys.unitKilled, unitKilled);
            }
        }
    }

    public class HqDestroyedExtensionKeys
    {
        public static readonly CommandResultExtensionKey<float> visualDelay = new CommandResultExtensionKey<float>();
        public static readonly CommandResultExtensionKey<UnitModel> unitKilled = new CommandResultExtensionKey<UnitModel>();
    }
}
