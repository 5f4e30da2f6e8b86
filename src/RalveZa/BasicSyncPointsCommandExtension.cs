
/*
 * Gives the player whose turn starts a fixed number of bonus points and records the change on that
 * turn's result. OnNewTurnStarted runs on each new-turn extension signal between Init and CleanUp,
 * and reads the amount from the points_inc config value.
 */
namespace RalveZa
{
    [PlayerCommandExtension("basic_points")]
    public class BasicSyncPointsCommandExtension : PlayerCommandExtension<BasicPointsConfigVO>
    {
        [Inject]
        public OnNewTurnModelExtensionPoint onNewTurnModelExtensionPoint { get; set; }

        public override void Init()
        {
            base.Init();
            onNewTurnModelExtensionPoint.AddListener(OnNewTurnStarted);
        }

        public override void CleanUp()
        {
            base.CleanUp();
            onNewTurnModelExtensionPoint.RemoveListener(OnNewTurnStarted);
        }

        private void OnNewTurnStarted(IPlayerCommandResult result)
        {
            // The signal only carries StartNewTurnPlayerCommandResult, so this cast recovers the
            // player state that the listener's wider parameter type hides.
            StartNewTurnPlayerCommandResult newTurnCommand = (StartNewTurnPlayerCommandResult) result;
            
            // The score is stored both before and after the increment: with 3 points and
            // points_inc 2, InitialScore holds 3 and FinalScore holds 5.
            result.extensionData.StoreCustomData(BasicPointsExtensionKeys.CurrentPlayer, newTurnCommand.playerState);
            result.extensionData.StoreCustomData(BasicPointsExtensionKeys.InitialScore, newTurnCommand.playerState.objectivesBonusPoints);
            
            newTurnCommand.playerState.objectivesBonusPoints += config.points_inc;
            
            result.extensionData.StoreCustomData(BasicPointsExtensionKeys.FinalScore, newTurnCommand.playerState.objectivesBonusPoints);
        }
    }

    /// <summary>
    /// Each key is a separate instance matched by reference, and its type parameter fixes the type
    /// of value stored under it.
    /// </summary>
    public class BasicPointsExtensionKeys
    {
        public static readonly CommandResultExtensionKey<PlayerStateModel> CurrentPlayer = new CommandResultExtensionKey<PlayerStateModel>();
        public static readonly CommandResultExtensionKey<int> InitialScore = new CommandResultExtensionKey<int>();
        public static readonly CommandResultExtensionKey<int> FinalScore = new CommandResultExtensionKey<int>();
    }
    
    public class BasicPointsConfigVO
    {
        public int points_inc;
    }
}
