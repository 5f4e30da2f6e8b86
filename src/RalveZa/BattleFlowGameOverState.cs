/*
 * Ends a battle and brings up the results screen. On entry it clears the input filter and resets
 * the time scale, then takes one of two paths. In a networked battle it sends an
 * in-game-over-state message and uses the network's game-over data, either at once or when a
 * signal reports that the data has arrived. Otherwise it asks the match service to complete the
 * match and waits for the success or failure callback. Both paths meet in SetupResultScreen, which
 * stops any running network session, hides the brick and dispatches the results screen signal; a
 * failed update shows an error and then exits the match.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class BattleFlowGameOverState : State<BattleFlowBlackboard>
    {
        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }
        [Inject]
        public IUserModel userModel { get; set; }
        [Inject]
        public HudSetBrickExitAnimation hudSetBrickExitAnimation { get; set; }
        [Inject]
        public ShowResultsScreenSignal showResultsScreenSignal { get; set; }
        [Inject]
        public ExitMatchSignal exitMatchSignal { get; set; }
        [Inject]
        public HideLoadingScreenSignal hideLoadingScreenSignal { get; set; }
        [Inject]
        public IInputService inputService { get; set; }
        [Inject]
        public IMatchPlayers matchPlayers { get; set; }
        [Inject]
        public IMessageService messageService { get; set; }
        [Inject]
        public BrickPlayAnimSignal brickPlayAnimSignal { get; set; }
        [Inject]
        public BrickClearSpeechSignal brickClearSpeechSignal { get; set; }
        [Inject]
        public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }
        [Inject]
        public IBattleNetworkMessageService battleNetworkMessageService { get; set; }
        [Inject]
        public IBattleNetworkService battleNetworkService { get; set; }

        [Inject]
        public BattleProcessAtGameOVerStateSignals battleProcessAtGameOVerStateSignals { get; set; }

        [Inject]
        public INotificationService notificationService { get; set; }

        private static AudioInfoVO audioInfoVictory;
        private static AudioInfoVO audioInfoDefeat;

        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowGameOverState::OnEnter", GameLoggerLevel.BATTLE_FLOW);
            base.OnEnter(transitionData);

            inputService.ClearCurrentFilter();
            // Time.timeScale is global, so setting it to 1 undoes any slow-down or pause left over
            // from the battle before the results screen runs.
            Time.timeScale = 1f;

            if (data.matchJustLoaded)
            {
                hideLoadingScreenSignal.Dispatch();
            }

            // In a networked battle, results come from the network message service rather than the
            // match service, and the method returns before CompleteCurrentMatch can be called.
            if (battleNetworkService.isRunning)
            {
                // The game-over notice is skipped when a surrender message has already been sent.
                if (!battleNetworkMessageService.haveSendSurrender)
                    battleNetworkService.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.InGameOverState, null));
                // If the game-over data has already arrived it is used immediately; otherwise the
                // signal handler reads the same data when the signal fires.
                if (battleNetworkMessageService.gameOverStateData != null)
                {
                    GameOverStateData gameOverStateData = battleNetworkMessageService.gameOverStateData;
                    SetupResultScreen(gameOverStateData.matchServerStateId, gameOverStateData.winnerId, null, null);
                }
                else
                {
                    battleProcessAtGameOVerStateSignals.AddListener(OnBattleProcessAtGameOVerState);
                }
                return;
            }

            // Offline path: the match service completes the match and calls back with the updated
            // match and item lists, or with an error message.
            currentMatchService.CompleteCurrentMatch(OnMatchUpdateSuccess, OnUpdateFailed);
        }

        /// <summary>
        /// Forces a notification pull, then passes the completed match's state id, its winner and
        /// the balance and inventory lists to SetupResultScreen.
        /// </summary>
        private void OnMatchUpdateSuccess(MatchVO match, List<ItemVO> balanceUpdate, List<ItemVO> inventoryItems, List<ItemVO> updatedInventoryItems)
        {
            notificationService.ForceNotificationPull();
            SetupResultScreen(match.state, match.winner_id, balanceUpdate, inventoryItems);
        }

        /// <summary>
        /// The exit signal is dispatched from the error dialog's callback with MatchUpdateError as
        /// the reason, so the match is left only after the error has been shown.
        /// </summary>
        void OnUpdateFailed(string errorMessage)
        {
            Logger.Log("BattleFlowGameOverState::OnUpdateFailed", GameLoggerLevel.BATTLE_FLOW);

            messageService.ShowError(errorMessage, () =>
            {
                exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.MatchUpdateError));
            });
        }

        /// <summary>
        /// Handles networked games that reached game over before the network's game-over data had
        /// arrived; this path has no balance or inventory lists, so both are passed as null.
        /// </summary>
        private void OnBattleProcessAtGameOVerState()
        {
            GameOverStateData gameOverStateData = battleNetworkMessageService.gameOverStateData;
            SetupResultScreen(gameOverStateData.matchServerStateId, gameOverStateData.winnerId, null, null);
        }

        /// <summary>
        /// This is the common end point of every path. balanceUpdate and inventoryItems are null
        /// for networked matches.
        /// </summary>
        void SetupResultScreen(string matchStateId, string winnerId, List<ItemVO> balanceUpdate, List<ItemVO> inventoryItems)
        {
            Logger.Log("BattleFlowGameOverState::SetupResultScreen", GameLoggerLevel.BATTLE_FLOW);
            // The network session is stopped only once the game-over data is in hand, so it stays
            // up while OnEnter waits for the signal.
            if (battleNetworkService.isRunning == true)
            {
                battleNetworkService.Stop();
            }

            // winnerId is compared with the local player's id, falling back to the user model's id
            // when no local player is set; for example, winnerId "a" with localPlayer.id "a"
            // counts as a victory.
            bool isVictory = (winnerId == (matchPlayers.localPlayer == null? userModel.id : matchPlayers.localPlayer.id));

            BrickAnimID animId;
            if (isVictory)
            {
                animId = BrickAnimID.MatchHudToResultsVictory;
            }
            else
            {
                animId = BrickAnimID.MatchHudToResultsLoss;
            }

            brickSetVisibilitySignal.Dispatch(false);

            showResultsScreenSignal.Dispatch(new ResultsScreenParams(currentMatchService.currentMatch, balanceUpdate, inventoryItems, winnerId, matchStateId));
        }
	}
}
