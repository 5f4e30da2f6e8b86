using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// A quick PvP match from the menu, as LoadQuickMatchCommand enters the matchmaker once its loading screen stands
    /// (a view of the art, blank here): paired with a second player, the match loads, and the main context's
    /// BattleNetworkService starts on the battle process its metadata names (the server stand-in). The second
    /// player's service, injected alike under that player's key, plays the other side through the battle process,
    /// which sets the match up with both players' loadouts and ends it, by a surrender or for the winner of a
    /// game-over command.
    /// </summary>
    [Collection("BattleCore")]
    public class BattleNetworkTests
    {
        private static void Run(int frames, Func<bool> until) { MatchSceneTests.Run(frames, until); }

        /// <summary>
        /// The program's player and a second one paired by the matchmaker: the program's BattleNetworkService runs on
        /// the match, and the second player's service, injected alike under its key, answers what it receives.
        /// </summary>
        private static BattleNetworkService Pair(GameServer.Server server, ICrossContextInjectionBinder menu, out ServerNetwork other, List<BattleNetworkMessage> received)
        {
            ICurrentMatchService current = menu.GetInstance<ICurrentMatchService>();
            IMatchmakerService matchmaker = menu.GetInstance<IMatchmakerService>();
            var queue = new MatchmakerModel { matchQueue = matchmaker.GetMatchmakerQueues()[0].id, matchType = MatchType.PVP, metadata = new Dictionary<string, string> { { "enter", "enter" } } };
            other = ServerNetwork.LogIn(server.baseUrl, "device-opponent");
            other.ExecuteRequest(new EnterMatchmakerRequestVO(queue));

            matchmaker.EnterMatchmaking(queue, () => { }, match => current.LoadCurrentMatch(match), error => { });
            Run(300, () => server.store.matches.Count > 0);
            // What the match notification's poll brings (an earlier start left standing may take the notification).
            menu.GetInstance<IMatchService>().RetrieveMatchesWithMatchIds(server.store.matches.Keys.ToList());
            IBattleNetworkService network = menu.GetInstance<IBattleNetworkService>();
            Run(900, () => network.isRunning);
            Assert.Equal(server.baseUrl, network.battleProcessURL);

            var opponent = new BattleNetworkService();
            menu.injector.Inject(opponent);
            opponent.userModel = new UserModel { id = other.login.turbo_user_id };
            opponent.battleNetworkMessageSignal = new BattleNetworkMessageSignal();
            opponent.battleNetworkMessageSignal.AddListener((message, processed) => { received.Add(message); processed(); });
            opponent.OnLoadCurrentMatch(current.currentMatch.vo);
            return opponent;
        }

        [Fact]
        public void TwoPlayersOfAPvPMatchSetItUpPlayATurnEachThroughTheBattleProcessUntilOneSurrenders()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToMenu().injectionBinder;
                ICurrentMatchService current = menu.GetInstance<ICurrentMatchService>();
                string user = menu.GetInstance<IUserModel>().id;
                var received = new List<BattleNetworkMessage>();
                ServerNetwork other;
                BattleNetworkService opponent = Pair(server, menu, out other, received);

                // The match scene that LoadCurrentMatchCommand loads, then the HUD's transition.
                Run(300, () => MatchSceneRoot.instance != null && !current.matchSceneIsLoading);
                ICrossContextInjectionBinder scene = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder;
                IStateMachine<BattleFlowBlackboard> flow = scene.GetInstance<IStateMachine<BattleFlowBlackboard>>();
                flow.ChangeState<BattleFlowPlayerSetupState>();
                Assert.IsType<BattleFlowPlayerSetupWaitState>(flow.currentState);

                // Setup: once both loadouts are in, the battle process sends both the players' settings.
                // The second player's loadout is a new player's deck, as the first one's.
                opponent.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.PlayerLoadout, JsonConvert.SerializeObject(menu.GetInstance<IDeckCollectionService>().currentDeck)));
                Run(600, () => flow.currentState is BattleFlowInitSceneState && received.Any(m => m.messageType == BattleNetworkMessageType.MatchSetupDone));
                MatchModel match = current.currentMatch;
                Assert.True(match.vo.playerSetupDone);
                Assert.Equal("inprogress", (string)server.store.matches[match.id]["state"]);
                // Each side has both players' settings: the first one has the second one's deck, the second one the first one's.
                Assert.Equal(new[] { "SENSO_REVENGE" }, match.settings.playerMatchSettings[other.login.turbo_user_id].unitDeck.sensoClasses);
                Assert.Equal(new[] { "SENSO_REVENGE" }, received.Single(m => m.messageType == BattleNetworkMessageType.MatchSetupDone).GetData<MatchSetupDoneData>().playerSettings[user].deck.sensoClasses);

                // Once the map's grid stands, the match's state: the second player's HQ from what it owns, with its deck's superpowers.
                scene.GetInstance<InitMatchSceneSignal>().Dispatch(match);
                flow.ChangeState<BattleFlowInitMatchState>();
                UnitModel hq = match.state.playerStates[other.login.turbo_user_id].Hq.associatedUnitBuilding;
                Assert.Equal("unit_hq_0", hq.id);
                Assert.Equal(new[] { "comp_superpower_bomb_0", "comp_superpower_laser_0" }, hq.GetComponents().OfType<BaseSuperPowerComponentModel>().Select(power => power.id));

                // The first turn is the second player's, whose senso the match settings deployed; the first player's
                // device plays the end of turn that it sends, and starts its own turn.
                string second = other.login.turbo_user_id;
                Run(900, () => flow.currentState is BattleFlowPlayerTurnState);
                Assert.Equal(second, match.state.currentPlayerState.id);
                Assert.Equal(new[] { "unit_senso_revenge_0" }, match.state.playerStates[second].hqDeployedUnits);
                opponent.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.PlayerCommand, "[end,]", 0) { commandNr = 1 });
                Run(900, () => flow.currentState is BattleFlowPlayerTurnState && match.state.currentPlayerState.id == user);

                // The first player ends its turn as the HUD's end turn button does; the second one receives it.
                scene.GetInstance<EndTurnSignal>().Dispatch();
                Run(900, () => received.Any(m => m.data == "[end,]"));
                Assert.Equal(2, received.Single(m => m.data == "[end,]").commandNr);
                Assert.Equal(1, received.Single(m => m.data == "[end,]").turnNr);

                // The second player surrenders: the match is the first one's, whose rewards reach it, and both hear its end.
                opponent.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.Surrender));
                IBattleNetworkMessageService messages = scene.GetInstance<IBattleNetworkMessageService>();
                Run(900, () => flow.currentState is BattleFlowGameOverState && menu.GetInstance<IMatchService>().matchRewardData != null);
                Assert.Equal("completed-surrender", (string)server.store.matches[match.id]["state"]);
                Assert.Equal(user, messages.gameOverStateData.winnerId);
                Assert.Equal(user, match.state.winnerId);
                Assert.Equal("[gameover," + user + ",5]", received.Last().data);

                opponent.Stop();
            }
        }

        [Fact]
        public void AMatchWonInPlayIsCompletedForTheWinnerOfItsGameOverCommandOnceThatPlayerIsInGameOver()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToMenu().injectionBinder;
                ServerNetwork other;
                BattleNetworkService opponent = Pair(server, menu, out other, new List<BattleNetworkMessage>());
                var heard = new List<BattleNetworkMessage>();
                menu.GetInstance<BattleNetworkMessageSignal>().AddListener((message, processed) => { heard.Add(message); processed(); });

                // The second player destroys the first one's HQ: its game-over command, then its game-over state.
                string winner = other.login.turbo_user_id;
                opponent.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.PlayerCommand, "[gameover," + winner + ",0]", 2) { commandNr = 9 });
                Run(300, () => heard.Any(m => m.messageType == BattleNetworkMessageType.PlayerCommand));
                Assert.Equal("inprogress", (string)server.store.matches.Values.Single()["state"]);
                opponent.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.InGameOverState));
                Run(300, () => heard.Any(m => m.messageType == BattleNetworkMessageType.GameOverState));

                Assert.Equal("completed-victory", (string)server.store.matches.Values.Single()["state"]);
                Assert.Equal(winner, heard.Last().GetData<GameOverStateData>().winnerId);
                opponent.Stop();
            }
        }
    }
}
