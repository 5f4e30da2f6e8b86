namespace RalveZa
{
    using Newtonsoft.Json;

    /// <summary>
    /// Waits until both loadouts are known, then rebuilds the match model and loads the scene.
    /// </summary>
    public class BattleFlowPlayerSetupWaitState : State<BattleFlowBlackboard>
    {
        [Inject] public MatchOperationSignal matchOperationSignal { get; set; }
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public IMatchService matchService { get; set; }
        [Inject] public IUserModel userModel { get; set; }
        [Inject] public IMatchSettingsFactory matchSettingsFactory { get; set; }
        [Inject] public IBattleNetworkService battleNetworkService { get; set; }
        [Inject] public IBattleNetworkMessageService battleNetworkMessageService { get; set; }
        [Inject] public IMissionDataProvider missionData { get; set; }

        // State for Waiting for the server to let us know the other player chose their units
        // Will then proceed to load the game. Sets up player settings.

        // Back Transition:
        //      BattleFlowPlayerSetupState

        // Forward Transitions:
        //      BattleFlowInitSceneState
        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowPlayerSetupWaitState::OnEnter", GameLoggerLevel.BATTLE_FLOW);
            base.OnEnter(transitionData);

            // Without a selected deck while a loadout is required, flow returns to setup;
            // execution stops here after that state change.
            if (data.deckVO == null && data.showLoadout == true)
            {
                stateMachine.ChangeState<BattleFlowPlayerSetupState>();
                return;
            }

            MatchModel match = currentMatchService.currentMatch;
            MatchVO vo = match.vo;

            if (battleNetworkService.isRunning)
            {
                // While online the loadout goes to the server, and the match starts from the
                // server's reply.
                battleNetworkMessageService.SendPlayerLoadout(data.deckVO);
                // reloading the game handled in response
            }
            else if (vo.current_turn_id == userModel.id)
            {
                StartMatch(currentMatchService.currentMatch.vo);
            }

            Logger.Log("Started update player settings", GameLoggerLevel.BATTLE_FLOW);
        }

        /// <summary>
        /// Each player's settings are stored in the match metadata as JSON under the prefix plus
        /// the player key, for example prefix + "42".
        /// </summary>
        public void StartMatch(MatchSetupDoneData matchSetupDoneData)
        {
            foreach (var item in matchSetupDoneData.playerSettings)
            {
                string settingsString = JsonConvert.SerializeObject(item.Value);
                string metaDataKey = MatchVO.PLAYER_MATCH_SETTINGS_PREFIX + item.Key;

                matchSettingsFactory.AddDataToMetaData(currentMatchService.currentMatch.vo, metaDataKey, settingsString);
            }
            StartMatch(currentMatchService.currentMatch.vo);
        }

        private void StartMatch(MatchVO match)
        {
            Logger.Log("Turn taker currentMatchService: " + currentMatchService.currentMatch.vo.current_turn_id, GameLoggerLevel.BATTLE_FLOW);
            Logger.Log("Turn taker match: " + match.current_turn_id, GameLoggerLevel.BATTLE_FLOW);

            data.currentMatch = currentMatchService.SetCurrentMatchModel(match);
            stateMachine.ChangeState<BattleFlowInitSceneState>();
        }
    }
}
