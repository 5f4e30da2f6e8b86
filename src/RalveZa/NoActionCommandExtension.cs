/*
 * Ends the match at an end-turn request when either player has nothing left to act with.
 * OnPreCommandExecution listens between Init and CleanUp and looks for an end-turn command in the
 * pending list. If a side has no units and no building other than its hq, that command is replaced
 * with a GameOverPlayerCommand naming the other side as winner.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    [PlayerCommandExtension("no_action")]
    public class NoActionCommandExtension : PlayerCommandExtension
    {
        [Inject]
        public OnPreCommandExecutionCustomExtensionPoint onPreCommandExecutionCustomExtensionPoint { get; set; }
        
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        public override void Init()
        {
            base.Init();
            onPreCommandExecutionCustomExtensionPoint.AddListener(OnPreCommandExecution);
        }

        public override void CleanUp()
        {
            base.CleanUp();
            onPreCommandExecutionCustomExtensionPoint.RemoveListener(OnPreCommandExecution);
        }

        private void OnPreCommandExecution(List<IPlayerCommand> commandsToReplace)
        {
            IPlayerCommand command = commandsToReplace.Find(c => c is EndTurnPlayerCommand);
            
            if (command != null)
            {
                PlayerStateModel currentPS = match.state.currentPlayerState;
                PlayerStateModel opponentPS = match.state.playerStates.GetOpponent(currentPS);

                // The opponent is checked first, so when both players are out of actions the
                // current player is declared the winner.
                if (!HasActionsLeft(opponentPS))
                {
                    GameOverPlayerCommand gameOverCommand = playerCommandService.CreatePlayerCommand<GameOverPlayerCommand>();
                    gameOverCommand.Init(currentPS.id, GameOverReason.AllUnitsDestroyed);
                    commandsToReplace[commandsToReplace.IndexOf(command)] = gameOverCommand;
                }
                else if (!HasActionsLeft(currentPS))
                {
                    GameOverPlayerCommand gameOverCommand = playerCommandService.CreatePlayerCommand<GameOverPlayerCommand>();
                    gameOverCommand.Init(opponentPS.id, GameOverReason.AllUnitsDestroyed);
                    commandsToReplace[commandsToReplace.IndexOf(command)] = gameOverCommand;
                }
            }
        }

        private bool HasActionsLeft(PlayerStateModel player)
        {
            // A player keeps actions with at least one unit or any building whose id is not "hq";
            // a player holding only the hq counts as having none.
            return player.units.Count > 0 || player.buildings.Any(b => b.id != "hq");
        }
    }
}
