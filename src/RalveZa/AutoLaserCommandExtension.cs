/*
 * Fires the current player's HQ laser super power automatically at the end of a turn.
 * OnModelCommandExecuted listens to the model command completion signal from Init until CleanUp.
 * When the finished command is an end-turn request and the match has no winner yet, it appends a
 * SuperPowerHqLaserPlayerCommand to that command's result as a sub-command, leaving the rest of
 * the result unchanged.
 */
using System.Linq;

namespace RalveZa
{
    [PlayerCommandExtension("auto_laser")]
    public class AutoLaserCommandExtension : PlayerCommandExtension
    {
        [Inject]
        public ModelCommandCompleteSignal modelCommandCompleteSignal { get; set; }
        
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        public override void Init()
        {
            base.Init();
            
            modelCommandCompleteSignal.AddListener(OnModelCommandExecuted);
        }

        public override void CleanUp()
        {
            base.CleanUp();
            modelCommandCompleteSignal.RemoveListener(OnModelCommandExecuted);
        }

        private void OnModelCommandExecuted(IPlayerCommand playerCommand, IPlayerCommandResult playerCommandResult)
        {
            // The match counts as over when a winner is already recorded or when this same result
            // already carries a game-over sub-command, so no laser is added after the final turn.
            bool matchIsOver = match.state.winnerId != null;
            matchIsOver = matchIsOver || playerCommandResult.subCommands.Any(cmd => cmd is GameOverPlayerCommand);

            bool isEndTurnCommand = playerCommand is EndTurnPlayerCommand;

            if (!matchIsOver && isEndTurnCommand)
            {
                PlayerStateModel currentPlayer = match.state.currentPlayerState;
                
                if (currentPlayer.HasHq)
                {
                    BuildingModel hq = currentPlayer.Hq;
                    
                    SuperPowerLaserComponentModel superPowerComponent = hq.associatedUnitBuilding.GetComponent<SuperPowerLaserComponentModel>();

                    // The component must exist and the bonus points must reach its cost: with a
                    // cost of 5, 5 or 7 points add the command and 4 points do not.
                    if (superPowerComponent != null && currentPlayer.objectivesBonusPoints >= superPowerComponent.costPoints)
                    {
                        SuperPowerHqLaserPlayerCommand superPowerCommand = playerCommandService.CreatePlayerCommand<SuperPowerHqLaserPlayerCommand>();
                        superPowerCommand.InitSuperPower(hq.uid, superPowerComponent.id);
                        
                        playerCommandResult.subCommands.Add(superPowerCommand);
                    }
                }
            }
        }
    }
}
