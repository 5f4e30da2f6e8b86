using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// A quick PvP match from the menu (home's battles button, the battles menu's quick match button): LoadQuickMatchCommand
    /// enters the matchmaker once its loading screen stands; paired with a second player, the match loads, and the main context's
    /// BattleNetworkService starts on the battle process its metadata names (the server stand-in). The second
    /// player's service, injected alike under that player's key, plays the other side through the battle process,
    /// which sets the match up with both players' loadouts and ends it, by a surrender or for the winner of a
    /// game-over command. A second player's challenge, accepted from the invite popup, is played alike, as the run's
    /// first PvP match or after another.
    /// </summary>
    [Collection("BattleCore")]
    public class BattleNetworkTests
    {
        private static void Run(int frames, Func<bool> until) { StartTests.Run(frames, until); Assert.True(until()); }

        /// <summary>The two sides of a PvP match: the program's match scene, and the second player's service.</summary>
        private class PvPMatch
        {
            public ServerNetwork other;
            public BattleNetworkService opponent;
            public readonly List<BattleNetworkMessage> received = new List<BattleNetworkMessage>();
            public ICrossContextInjectionBinder scene;
            public IStateMachine<BattleFlowBlackboard> flow;
            public MatchModel match;
        }

        /// <summary>
        /// The program's player (past the tutorial) and a second one, to the first turn: paired by the matchmaker (home's
        /// battles button, the battles menu's quick match button), or the second one's challenge, accepted from the invite
        /// popup. The program's BattleNetworkService runs on the match, and the second player's service, injected alike
        /// under its key, sends a new player's deck as its loadout; past the loading screen (a tap), the battle flow waits in
        /// the setup and, once the battle process has set the match up, initialises the match and starts its turn.
        /// </summary>
        private static PvPMatch StartToFirstTurn(GameServer.Server server, ICrossContextInjectionBinder menu, bool challenge = false)
        {
            var pvp = new PvPMatch();
            ICurrentMatchService current = menu.GetInstance<ICurrentMatchService>();
            pvp.other = ServerNetwork.LogIn(server.baseUrl, "device-opponent");
            INavigationService navigation = menu.GetInstance<INavigationService>();
            Run(600, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
            if (challenge)
            {
                pvp.other.ExecuteRequest(new CreateMatchRequestVO(MatchType.PVP, "map_1", menu.GetInstance<IUserModel>().id, null, new Dictionary<string, string>(), "pvp_1"));
                menu.GetInstance<INotificationService>().ForceNotificationPull();
                var popup = UnityEngine.Object.FindObjectOfType<MatchInviteNotificationView>();
                Run(300, () => popup.currentStyle != null && popup.currentStyle.acceptButton.isEnabled);
                UICamera.Notify(popup.currentStyle.acceptButton.gameObject, "OnClick", null);
            }
            else
            {
                IMatchmakerService matchmaker = menu.GetInstance<IMatchmakerService>();
                var queue = new MatchmakerModel { matchQueue = matchmaker.GetMatchmakerQueues()[0].id, matchType = MatchType.PVP, metadata = new Dictionary<string, string> { { "enter", "enter" } } };
                pvp.other.ExecuteRequest(new EnterMatchmakerRequestVO(queue));
                // Home's battles button, then the battles menu's quick match button (LoadQuickMatchCommand): the loading
                // screen, then the matchmaker.
                UICamera.Notify(UnityEngine.GameObject.Find("home/Battles"), "OnClick", null);
                Run(100, () => navigation.IsViewOnTop(ViewId.BATTLESMENU));
                UICamera.Notify(UnityEngine.Object.FindObjectOfType<QuickMatchButtonView>().button.gameObject, "OnClick", null);
            }
            IBattleNetworkService network = menu.GetInstance<IBattleNetworkService>();
            Run(900, () => network.isRunning);
            Assert.Equal(server.baseUrl, network.battleProcessURL);

            pvp.opponent = new BattleNetworkService();
            menu.injector.Inject(pvp.opponent);
            pvp.opponent.userModel = new UserModel { id = pvp.other.login.turbo_user_id };
            pvp.opponent.battleNetworkMessageSignal = new BattleNetworkMessageSignal();
            pvp.opponent.battleNetworkMessageSignal.AddListener((message, processed) => { pvp.received.Add(message); processed(); });
            pvp.opponent.OnLoadCurrentMatch(current.currentMatch.vo);

            // The match scene that LoadCurrentMatchCommand loads behind the loading screen, tapped once it asks for a tap
            // (before the setup, or after it): the setup waits, and once the battle process has set the match up, the turn starts.
            InputDetectable screen = UnityEngine.Object.FindObjectOfType<UISceneView>().tapGiantCollider;
            Func<bool> tapWhenAsked = () => { if (screen.gameObject.activeInHierarchy) UICamera.Notify(screen.gameObject, "OnClick", null); return true; };
            Run(1500, () => tapWhenAsked() && CpuMatchTests.FlowState() is BattleFlowPlayerSetupWaitState);
            pvp.scene = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder;
            pvp.flow = pvp.scene.GetInstance<IStateMachine<BattleFlowBlackboard>>();

            pvp.opponent.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.PlayerLoadout, JsonConvert.SerializeObject(menu.GetInstance<IDeckCollectionService>().currentDeck)));
            Run(900, () => tapWhenAsked() && pvp.flow.currentState is BattleFlowPlayerTurnState && pvp.received.Any(m => m.messageType == BattleNetworkMessageType.MatchSetupDone));
            pvp.match = current.currentMatch;
            return pvp;
        }

        [Fact]
        public void TwoPlayersOfAPvPMatchSetItUpPlayATurnEachThroughTheBattleProcessUntilOneSurrendersThenPlayAChallengeAcceptedAfterIt()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToHome().injectionBinder;
                string user = menu.GetInstance<IUserModel>().id;
                PvPMatch pvp = StartToFirstTurn(server, menu);
                string second = pvp.other.login.turbo_user_id;
                List<BattleNetworkMessage> received = pvp.received;
                MatchModel match = pvp.match;

                // Setup: each side has both players' settings, the first one the second one's deck, the second one the
                // first one's, and the match stands on them: the second player's HQ from what it owns, with its deck's
                // superpowers.
                Assert.True(match.vo.playerSetupDone);
                Assert.Equal("inprogress", (string)server.store.matches[match.id]["state"]);
                Assert.Equal(new[] { "SENSO_REVENGE" }, match.settings.playerMatchSettings[second].unitDeck.sensoClasses);
                Assert.Equal(new[] { "SENSO_REVENGE" }, received.Single(m => m.messageType == BattleNetworkMessageType.MatchSetupDone).GetData<MatchSetupDoneData>().playerSettings[user].deck.sensoClasses);
                UnitModel hq = match.state.playerStates[second].Hq.associatedUnitBuilding;
                Assert.Equal("unit_hq_0", hq.id);
                Assert.Equal(new[] { "comp_superpower_bomb_0", "comp_superpower_orbital_laser_0" }, hq.GetComponents().OfType<BaseSuperPowerComponentModel>().Select(power => power.id));

                // The first turn is the second player's, whose senso the match settings deployed; the first player's
                // device plays the end of turn that it sends, and starts its own turn.
                Assert.Equal(second, match.state.currentPlayerState.id);
                Assert.Equal(new[] { "unit_senso_revenge_0" }, match.state.playerStates[second].hqDeployedUnits);
                pvp.opponent.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.PlayerCommand, "[end,]", 0) { commandNr = 1 });
                Run(900, () => pvp.flow.currentState is BattleFlowPlayerTurnState && match.state.currentPlayerState.id == user);

                // The first player ends its turn as the HUD's end turn button does; the second one receives it.
                pvp.scene.GetInstance<EndTurnSignal>().Dispatch();
                Run(900, () => received.Any(m => m.data == "[end,]"));
                Assert.Equal(2, received.Single(m => m.data == "[end,]").commandNr);
                Assert.Equal(1, received.Single(m => m.data == "[end,]").turnNr);

                // The first player surrenders by the pause menu's two boxes (the HUD's back button opens it): the
                // battle process completes the match for the second one, and both hear its end; the one who surrendered gets
                // the mission's surrender rewards (no experience, -10 cred, never below 0), the winner its first win's.
                int xp = server.store.players[user].xp;
                CpuMatchTests.SurrenderByTheBoxes();
                Run(900, () => pvp.flow.currentState is BattleFlowGameOverState && menu.GetInstance<IMatchService>().matchRewardData != null
                    && received.Any(m => m.data != null && m.data.StartsWith("[gameover")));
                Assert.Equal("completed-surrender", (string)server.store.matches[match.id]["state"]);
                Assert.Equal(second, pvp.scene.GetInstance<IBattleNetworkMessageService>().gameOverStateData.winnerId);
                Assert.Equal(second, match.state.winnerId);
                Assert.Equal("[gameover," + second + ",5]", received.Last().data);
                Assert.Equal(xp, server.store.players[user].xp);
                Assert.Equal(0, server.store.players[user].pvp_cred);
                Assert.Equal(150, server.store.players[second].xp);
                Assert.Equal(25, server.store.players[second].pvp_cred);
                pvp.opponent.Stop();

                // Back from the results to the menu, where the second player's challenge, accepted from the invite popup, is
                // the next match that the battle process sets up, and plays until the second player surrenders again.
                MatchResultsScreenView results = UnityEngine.Object.FindObjectOfType<MatchResultsScreenView>();
                Run(3000, () => results.buttonContainer.activeInHierarchy);
                UICamera.Notify(results.backButton.gameObject, "OnClick", null);
                Run(3000, () => MatchSceneRoot.instance == null);
                PvPMatch next = StartToFirstTurn(server, menu, true);
                Assert.NotEqual(match.id, next.match.id);
                Assert.Equal(new[] { "creator", "accepted" }, server.store.matches[next.match.id]["players"].Select(p => (string)p["state"]));
                next.opponent.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.Surrender));
                Run(900, () => next.flow.currentState is BattleFlowGameOverState && next.received.Any(m => m.messageType == BattleNetworkMessageType.GameOverState));
                Assert.Equal("completed-surrender", (string)server.store.matches[next.match.id]["state"]);
                // The winner's cred rises, its notification read.
                menu.GetInstance<INotificationService>().ForceNotificationPull();
                Run(300, () => menu.GetInstance<IUserModel>().cred == 25);
                next.opponent.Stop();
            }
        }

        [Fact]
        public void AChallengeAcceptedFromTheInvitePopupIsSetUpAndCompletedForTheWinnerOfItsGameOverCommandOnceALoserIsInGameOver()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToHome().injectionBinder;
                // The run's first PvP match, the second player's challenge, accepted from the invite popup.
                PvPMatch pvp = StartToFirstTurn(server, menu, true);
                string winner = pvp.other.login.turbo_user_id;

                // The second player destroys the first one's HQ in its turn: its game-over command ends the match on the
                // first player's device, whose game-over state completes the match on the server for the winner.
                pvp.opponent.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.PlayerCommand, "[gameover," + winner + ",0]", 0) { commandNr = 1 });
                Run(900, () => pvp.flow.currentState is BattleFlowGameOverState && pvp.received.Any(m => m.messageType == BattleNetworkMessageType.GameOverState));

                Assert.Equal("completed-victory", (string)server.store.matches[pvp.match.id]["state"]);
                Assert.Equal(winner, pvp.received.Last().GetData<GameOverStateData>().winnerId);
                Assert.Equal(winner, pvp.scene.GetInstance<IBattleNetworkMessageService>().gameOverStateData.winnerId);
                // Each player's rewards: the loser's reach the program, the winner hears of its own.
                Run(300, () => menu.GetInstance<IMatchService>().matchRewardData != null);
                Assert.Contains("currency_soft", server.store.players[winner].Tagged(new[] { GameServer.MatchRewards.INVENTORY_UPDATED }).Single()["metadata"]["inventory_items_added"].ToString());
                pvp.opponent.Stop();
            }
        }
    }
}
