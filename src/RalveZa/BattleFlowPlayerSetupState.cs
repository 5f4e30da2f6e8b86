/*
 * Decides how players are configured at match start. OnEnter copies the mission's loadout_enabled
 * flag into both showLoadout and showMatchStartAnimations, initializes the map, and then branches
 * three ways. A match already past player setup is treated as a resync, a match without a loadout
 * uses a null deck, and a match with a loadout uses the current deck from the deck collection.
 * SetLoadout writes player settings into the match VO according to match type. PNP, CPU and
 * two-override PVE matches rebuild the current match model and go to scene setup; other PVE
 * matches and all remaining types go to BattleFlowPlayerSetupWaitState.
 */
namespace RalveZa
{
    public class BattleFlowPlayerSetupState : State<BattleFlowBlackboard>
    {
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public IMatchSettingsFactory matchSettingsFactory { get; set; }
        [Inject] public InitMatchMapSignal initMatchMapSignal { get; set; }
        [Inject] public IAnalyticsService analyticsService { get; set; }
        [Inject] public IMissionDataProvider missionData { get; set; }
        [Inject] public IBattleNetworkMessageService battleNetworkMessageService { get; set; }
        [Inject] public IDeckCollectionService deckCollectionService { get; set; }
        [Inject] public IBattleNetworkService battleNetworkService { get; set; }

        // State for setup the players in a match. Adds the player's selected units.
        // Will either wait for server in case of PVP or continue to load the game if PNP/CPU/PVE

        // This state works in tandem with BattleFlowPlayerSetupWaitState

        // Back Transition:
        //      None

        // Forward Transitions:
        //      BattleFlowPlayerSetupWaitState
        //      BattleFlowInitSceneState
        //      BattleFlowResyncState

        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowPlayerSetupState::OnEnter", GameLoggerLevel.BATTLE_FLOW);
            base.OnEnter(transitionData);

            MatchModel match = currentMatchService.currentMatch;
            MatchVO vo = match.vo;
            // Chained assignment gives both flags the same value, so a mission without a loadout
            // also skips start animations unless a later state sets them again.
            data.showMatchStartAnimations = data.showLoadout = missionData[match.vo.match_template_id].loadout_enabled;
            initMatchMapSignal.Dispatch(match);

            // when we resync playerSetupDone is true
            if (vo.playerSetupDone)
            {
                // we dont need to animate playerSetup in the resync case
                data.showMatchStartAnimations = false;
                analyticsService.SendRecord(new MatchSyncAnalyticsRecord(MatchSyncAnalyticsRecord.SyncState.ResyncingToExistingMatch), EAnalyticsRecordFilter.Turbo, false, AnalyticsMessageTypeFilter.SyncMode);
                // Resync mode is requested from the network message service before entering
                // BattleFlowResyncState, which then asks that service for resync data and sends a
                // request if none is held yet.
                battleNetworkMessageService.GotoResyncState(ReSyncRequestTypeEnum.LoadInToExistingMatch);
                stateMachine.ChangeState<BattleFlowResyncState>();
            }
            else if (data.showLoadout == false)
            {
                // for cpu and pve matches we don't need to worry about the loadout
                SetLoadout(null);
            }
            else
            {
                SetLoadout(deckCollectionService.currentDeck);
            }
        }

        /// <summary>
        /// deckVO is null when no loadout is shown; it is still stored on the blackboard, where
        /// BattleFlowPlayerSetupWaitState checks it against showLoadout.
        /// </summary>
        private void SetLoadout(UnitDeckVO deckVO)
        {
            MatchModel match = currentMatchService.currentMatch;
            data.deckVO = deckVO;
            if (match.type == MatchType.PNP)
            {
                // PNP adds two settings entries from the same deck, one with no extra key and one
                // keyed "pnp", so both entries share a single loadout.
                matchSettingsFactory.AddPlayerMatchSettings(match.vo, deckVO, null);
                matchSettingsFactory.AddPlayerMatchSettings(match.vo, deckVO, "pnp");

                // SetCurrentMatchModel builds a model from the updated VO; its result replaces the
                // blackboard match so later states see the new settings.
                data.currentMatch = currentMatchService.SetCurrentMatchModel(match.vo);
                stateMachine.ChangeState<BattleFlowInitSceneState>();
            }
            else if (match.type == MatchType.CPU)
            {
                matchSettingsFactory.AddPlayerMatchSettings(match.vo, deckVO, null);
                matchSettingsFactory.AddAiPlayerMatchSettings(match.vo);

                data.currentMatch = currentMatchService.SetCurrentMatchModel(match.vo);
                stateMachine.ChangeState<BattleFlowInitSceneState>();
            }
            else if (match.type == MatchType.PVE)
            {
                var deckOverrides = match.settings.vo.deck_overrides;
                // Exactly two overrides means the mission supplies the deck: the first override
                // becomes the player's deck and the passed deck is ignored. Any other count,
                // including zero, falls back to the passed deck, skips rebuilding the model, and
                // goes to the wait state.
                if (deckOverrides.Count == 2)
                {
                    matchSettingsFactory.AddPlayerMatchSettings(match.vo, deckOverrides[0], null);
                    matchSettingsFactory.AddAiPlayerMatchSettings(match.vo);

                    data.currentMatch = currentMatchService.SetCurrentMatchModel(match.vo);
                    stateMachine.ChangeState<BattleFlowInitSceneState>();
                }
                else
                {
                    matchSettingsFactory.AddPlayerMatchSettings(match.vo, deckVO, null);
                    matchSettingsFactory.AddAiPlayerMatchSettings(match.vo);
                    stateMachine.ChangeState<BattleFlowPlayerSetupWaitState>();
                }
            }
            else
            {
                // PVP and any other type add no settings here; the wait state either sends the
                // loadout over the network or starts the match itself.
                stateMachine.ChangeState<BattleFlowPlayerSetupWaitState>();
            }
        }

        private void OnMatchUpdate(OperationType operationType, MatchVO matchVo)
        {
            // A VO for a different match is ignored; only one whose match_id equals the current
            // match's replaces the stored VO.
            if (matchVo.match_id == currentMatchService.currentMatch.vo.match_id)
            {
                currentMatchService.currentMatch.vo = matchVo;
            }
        }

        public override void OnExit(StateTransitionData transitionData)
        {
            base.OnExit(transitionData);
        }
    }
}
