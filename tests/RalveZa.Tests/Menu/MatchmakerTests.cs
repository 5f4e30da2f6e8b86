/*
 * Drives the server's matchmaker and invites from two sides: a second logged-in network client
 * queues or challenges, while the menu scene's services react. Each test waits on the menu's state
 * with StartTests.Run after forcing a notification pull, then checks both the client's view and
 * the server store's records.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The matchmaker on the server stand-in pairs two players of one queue; the player in the menu hears of the
    /// match through the notifications it polls, which the match service fetches and the matchmaker hands on. A
    /// player's challenge reaches the challenged player as an invite, the ui scene's popup, whose
    /// buttons decline it or accept it and start its match.
    /// </summary>
    [Collection("BattleCore")]
    public class MatchmakerTests
    {
        [Fact]
        public void TwoPlayersInTheQueueGetAPvPMatchOnAMapThatReachesTheMatchmakersCaller()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToMenu();
                var first = ServerNetwork.LogIn(server.baseUrl, "device-first");
                // The other player queues first through its own login, so the menu player's entry
                // finds someone to pair with.
                first.ExecuteRequest(new EnterMatchmakerRequestVO(new MatchmakerModel { matchQueue = "pvp", metadata = new Dictionary<string, string> { { "enter", "" } } }));

                var matchmaker = menu.injectionBinder.GetInstance<IMatchmakerService>();
                MatchVO found = null;
                // The menu player joins the service's first listed queue, which the test expects
                // to match the other player's "pvp" queue.
                var model = new MatchmakerModel { matchQueue = matchmaker.GetMatchmakerQueues()[0].id, matchType = MatchType.PVP };
                matchmaker.EnterMatchmaking(model, null, match => found = match, error => Assert.Fail(error));
                // Pulls notifications now, so the match reaches the found callback within the
                // wait.
                menu.injectionBinder.GetInstance<INotificationService>().ForceNotificationPull();
                StartTests.Run(300, () => found != null);

                // The first player in the match is the one who queued first.
                Assert.Equal(first.login.turbo_user_id, found.players[0].id);
                Assert.Equal("map_1", found.map_id);
                Assert.Equal("pvp_1", found.match_template_id);
                Assert.NotNull(found.match_settings);
                // Once a match is found, the service is no longer in matchmaking.
                Assert.False(matchmaker.IsInMatchMakingState());
            }
        }

        [Fact]
        public void AChallengeShowsTheInvitePopupWhoseDeclineButtonDeclinesItAndWhoseAcceptButtonStartsTheMatch()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToMenu();
                var challenger = ServerNetwork.LogIn(server.baseUrl, "device-challenger");
                var popup = UnityEngine.Object.FindObjectOfType<MatchInviteNotificationView>();
                // Each call creates a PvP match that names the menu player as opponent and waits
                // until the popup's accept button is enabled. It returns the match id that
                // onSuccess stored, which is set by the time the wait ends.
                Func<string> challenge = () =>
                {
                    MatchVO made = null;
                    var request = new CreateMatchRequestVO(MatchType.PVP, "map_1", menu.injectionBinder.GetInstance<IUserModel>().id, null, new Dictionary<string, string>(), "pvp_1");
                    request.onSuccess = response => made = response.matches[0];
                    challenger.ExecuteRequest(request);
                    menu.injectionBinder.GetInstance<INotificationService>().ForceNotificationPull();
                    StartTests.Run(300, () => popup.currentStyle != null && popup.currentStyle.acceptButton.isEnabled);
                    return made.match_id;
                };

                string declined = challenge();
                UICamera.Notify(popup.currentStyle.declineButton.gameObject, "OnClick", null);
                // The wait accepts any state ending in "declined"; the assert after it pins the
                // exact state.
                StartTests.Run(300, () => !popup.currentStyle.acceptButton.isEnabled && ((string)server.store.matches[declined]["state"]).EndsWith("declined"));
                Assert.Equal("completed-declined", (string)server.store.matches[declined]["state"]);

                // The second challenge reuses the same popup after the decline.
                string accepted = challenge();
                UICamera.Notify(popup.currentStyle.acceptButton.gameObject, "OnClick", null);
                var current = menu.injectionBinder.GetInstance<ICurrentMatchService>();
                StartTests.Run(300, () => current.currentMatch != null);
                Assert.Equal(accepted, current.currentMatch.id);
            }
        }
    }
}
