using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// A quick PvP match from the menu, as LoadQuickMatchCommand enters the matchmaker once its loading screen stands
    /// (a view of the art, blank here): paired with a second player, the match loads, and the main context's
    /// BattleNetworkService starts on the battle process its metadata names (the server stand-in). The second
    /// player's service, injected alike under that player's key, receives the command the first one sends.
    /// </summary>
    [Collection("BattleCore")]
    public class BattleNetworkTests
    {
        private static void Run(int frames, Func<bool> until) { MatchSceneTests.Run(frames, until); }

        [Fact]
        public void TwoPlayersOfAPvPMatchExchangeTheirCommandsThroughTheBattleProcessItsMetadataNames()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToMenu().injectionBinder;
                ICurrentMatchService current = menu.GetInstance<ICurrentMatchService>();
                IMatchmakerService matchmaker = menu.GetInstance<IMatchmakerService>();
                var queue = new MatchmakerModel { matchQueue = matchmaker.GetMatchmakerQueues()[0].id, matchType = MatchType.PVP, metadata = new Dictionary<string, string> { { "enter", "enter" } } };
                ServerNetwork other = ServerNetwork.LogIn(server.baseUrl, "device-opponent");
                other.ExecuteRequest(new EnterMatchmakerRequestVO(queue));

                matchmaker.EnterMatchmaking(queue, () => { }, match => current.LoadCurrentMatch(match), error => { });
                Run(300, () => server.store.matches.Count > 0);
                // What the match notification's poll brings (an earlier start left standing may take the notification).
                menu.GetInstance<IMatchService>().RetrieveMatchesWithMatchIds(server.store.matches.Keys.ToList());
                IBattleNetworkService sender = menu.GetInstance<IBattleNetworkService>();
                Run(900, () => sender.isRunning);
                Assert.Equal(server.baseUrl, sender.battleProcessURL);

                var receiver = new BattleNetworkService();
                menu.injector.Inject(receiver);
                receiver.userModel = new UserModel { id = other.login.turbo_user_id };
                receiver.battleNetworkMessageSignal = new BattleNetworkMessageSignal();
                var received = new List<BattleNetworkMessage>();
                receiver.battleNetworkMessageSignal.AddListener((message, processed) => { received.Add(message); processed(); });
                receiver.OnLoadCurrentMatch(current.currentMatch.vo);
                sender.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.PlayerCommand, "{\"uid\":1}", 0) { commandNr = 1 });
                Run(300, () => received.Count > 0);

                BattleNetworkMessage command = Assert.Single(received);
                Assert.Equal(BattleNetworkMessageType.PlayerCommand, command.messageType);
                Assert.Equal("{\"uid\":1}", command.data);
                Assert.Equal(1, command.commandNr);

                sender.Stop();
                receiver.Stop();
            }
        }
    }
}
