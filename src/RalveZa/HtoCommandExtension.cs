/*
 * Runs the hostile takeover mode. Once a player's bonus points reach the configured threshold,
 * both players are flagged in turn, and the next end-turn request ends the match in favour of the
 * higher score. The flag is a string in each PlayerStateModel's customStateData, which is the only
 * state the three listeners share. OnNewTurnStarted and OnUnitKilled set the flag and record
 * HtoActivated on the result, true only when they set it. OnPreCommandExecution checks whether
 * both players carry the flag and swaps the end-turn command for a game-over.
 */
using System.Collections.Generic;

namespace RalveZa
{
    [PlayerCommandExtension("hto")]
    public class HtoCommandExtension : PlayerCommandExtension<HtoConfigVO>
    {
        /// <summary>
        /// Written into customStateData, replacing whatever string that field held before.
        /// </summary>
        private const string HTO_ACTIVE_FLAG = "hto_active";
        
        [Inject]
        public OnUnitKilledModelExtensionPoint onUnitKilledModelExtensionPoint { get; set; }
        
        [Inject]
        public OnNewTurnModelExtensionPoint onNewTurnModelExtensionPoint { get; set; }
        
        [Inject]
        public OnPreCommandExecutionCustomExtensionPoint onPreCommandExecutionCustomExtensionPoint { get; set; }
        
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        [Inject]
        public GenericEnumTriggerEventSignal genericEnumTriggerEventSignal { get; set; }
        public override void Init()
        {
            base.Init();
            onUnitKilledModelExtensionPoint.AddListener(OnUnitKilled);
            onNewTurnModelExtensionPoint.AddListener(OnNewTurnStarted);
            onPreCommandExecutionCustomExtensionPoint.AddListener(OnPreCommandExecution);
        }

        public override void CleanUp()
        {
            base.CleanUp();
            onUnitKilledModelExtensionPoint.RemoveListener(OnUnitKilled);
            onNewTurnModelExtensionPoint.RemoveListener(OnNewTurnStarted);
            onPreCommandExecutionCustomExtensionPoint.RemoveListener(OnPreCommandExecution);

        }

        /// <summary>
        /// Checks the current player's points, not those of the killed unit's owner, each time any
        /// unit dies. If either player is already flagged, nothing changes. Otherwise reaching the
        /// threshold flags the current player and dispatches HTOActivated: with a threshold of 10,
        /// 10 points activate and 9 do not.
        /// </summary>
        protected void OnUnitKilled(UnitModel unitKilled, IPlayerCommandResult cmd, PlayerCommandResultExtensionData data)
        {
            
            PlayerStateModel currentPS = match.state.currentPlayerState;
            int playerPoints = currentPS.objectivesBonusPoints;
            string playerData = currentPS.customStateData;
            
            PlayerStateModel opponentPS = match.state.playerStates.GetOpponent(currentPS);
            string opponentData = opponentPS.customStateData;

            if (playerData == HTO_ACTIVE_FLAG || opponentData == HTO_ACTIVE_FLAG)
            {
                data.StoreCustomData(HtoExtensionKeys.HtoActivated, false);
                return;
            }
            
            if (playerPoints >= config.threshold)
            {
                currentPS.customStateData = HTO_ACTIVE_FLAG;
                data.StoreCustomData(HtoExtensionKeys.HtoActivated, true);
                genericEnumTriggerEventSignal.Dispatch(GenericEnumForTriggerEventEnum.HTOActivated);
            }
            else
            {
                data.StoreCustomData(HtoExtensionKeys.HtoActivated, false);
            }
        }

        /// <summary>
        /// Picks one of four outcomes for the player whose turn is starting. Example: A is flagged
        /// at its own turn start with 12 points against a threshold of 10. At B's next turn start,
        /// B is unflagged while A is flagged, so the third branch flags B too, and both stay
        /// flagged from then on.
        /// </summary>
        private void OnNewTurnStarted(IPlayerCommandResult playerCommand)
        {
            PlayerStateModel currentPS = match.state.currentPlayerState;
            int playerPoints = currentPS.objectivesBonusPoints;
            string playerData = currentPS.customStateData;
            
            PlayerStateModel opponentPS = match.state.playerStates.GetOpponent(currentPS);
            string opponentData = opponentPS.customStateData;

            // Once both players are flagged, later turn starts report false, so HtoActivated is
            // true only on the turn a flag was set.
            if (playerData == HTO_ACTIVE_FLAG && opponentData == HTO_ACTIVE_FLAG) //if hto is active for both players
            {
                playerCommand.extensionData.StoreCustomData(HtoExtensionKeys.HtoActivated, false);
            }
            else if (playerPoints >= config.threshold && playerData != HTO_ACTIVE_FLAG && opponentData != HTO_ACTIVE_FLAG) // hto has not yet been activated by either player
            {
                currentPS.customStateData = HTO_ACTIVE_FLAG;
                playerCommand.extensionData.StoreCustomData(HtoExtensionKeys.HtoActivated, true);
            }
            else if (playerData != HTO_ACTIVE_FLAG && opponentData == HTO_ACTIVE_FLAG) // hto was activated during turn order, see OnUnitKilled
            {
                currentPS.customStateData = HTO_ACTIVE_FLAG;
                playerCommand.extensionData.StoreCustomData(HtoExtensionKeys.HtoActivated, true);
            }
            else
            {
                playerCommand.extensionData.StoreCustomData(HtoExtensionKeys.HtoActivated, false);
            }

        }

        private void OnPreCommandExecution(List<IPlayerCommand> commandsToReplace)
        {
            // Find returns only the first end-turn command, so only that one can be replaced.
            IPlayerCommand command = commandsToReplace.Find(c => c is EndTurnPlayerCommand);
            
            if (command != null)
            {
                PlayerStateModel currentPS = match.state.currentPlayerState;
                string playerData = currentPS.customStateData;
                
                PlayerStateModel opponentPS = match.state.playerStates.GetOpponent(currentPS);
                string opponentData = opponentPS.customStateData;
                
                // The strict comparison gives a tie to the opponent: with 10 points each,
                // opponentPS is the winner.
                PlayerStateModel winner = (currentPS.objectivesBonusPoints > opponentPS.objectivesBonusPoints) ? currentPS : opponentPS;

                if (playerData == HTO_ACTIVE_FLAG && opponentData == HTO_ACTIVE_FLAG)
                {
                    GameOverPlayerCommand gameOverCommand = playerCommandService.CreatePlayerCommand<GameOverPlayerCommand>();
                    gameOverCommand.Init(winner.id, GameOverReason.HostileTakeover);
                    // The game-over takes the end-turn command's slot in the same list, so the
                    // turn does not end normally.
                    commandsToReplace[commandsToReplace.IndexOf(command)] = gameOverCommand;
                }
            }
        }
    }

    public class HtoExtensionKeys
    {
        public static readonly CommandResultExtensionKey<bool> HtoActivated = new CommandResultExtensionKey<bool>();
    }
    
    public class HtoConfigVO
    {
        public int threshold;
    }
}
