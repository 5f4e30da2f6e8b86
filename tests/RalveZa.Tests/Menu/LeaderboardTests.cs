using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The leaderboards as the nav bar's Leaderboards button opens them, once the program has started and logged in:
    /// their ranked tab lists the players by cred (the
    /// player alone here, with none); the casual tab, the tournament running now, shows the player's row with the prize
    /// of its rank. A season prize that the player's cred passes shows in the claim panel, whose button claims it.
    /// </summary>
    [Collection("BattleCore")]
    public class LeaderboardTests
    {
        [Fact]
        public void TheNavBarsLeaderboardsRankedTabListsThePlayersRowWithItsCred()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToHome();
                var navigation = menu.injectionBinder.GetInstance<INavigationService>();
                StartTests.Run(600, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                UICamera.Notify(GameObject.Find("info_bar/NavBar/Leaderboards"), "OnClick", null);
                StartTests.Run(300, () => navigation.IsViewOnTop(ViewId.LEADERBOARD));
                Assert.True(navigation.IsViewOnTop(ViewId.LEADERBOARD));
                LeaderboardView view = Object.FindObjectOfType<LeaderboardView>();
                UICamera.Notify(view.secondLeaderboardInputDetectable.gameObject, "OnClick", null);
                StartTests.Run(300, () => view.gridView.GetComponentInChildren<LeaderboardScoreCellView>() != null);

                LeaderboardScoreCellView row = view.gridView.GetComponentsInChildren<LeaderboardScoreCellView>().Single();
                Assert.Equal(server.store.players[menu.injectionBinder.GetInstance<IUserModel>().id].name, row.userIdLabel.localizedText);
                Assert.Equal("0", row.scoreLabel.localizedText);

                UICamera.Notify(view.firstLeaderboardInputDetectable.gameObject, "OnClick", null);
                StartTests.Run(300, () => view.strikesLocalPlayerScore.userIdLabel.localizedText == row.userIdLabel.localizedText);
                Assert.Equal(row.userIdLabel.localizedText, view.strikesLocalPlayerScore.userIdLabel.localizedText);
                LeaderboardVO tournament = menu.injectionBinder.GetInstance<ILeaderboardService>().GetCachedLeaderboard(LeaderboardService.LEADERBOARD_TYPE_CASUAL).leaderboardVO;
                Assert.InRange(menu.injectionBinder.GetInstance<IServerTimeService>().GetServerTimeSinceEpoch(), tournament.date_begin, tournament.date_end - 1);
            }
        }

        [Fact]
        public void ASeasonPrizeThatTheCredPassesIsClaimedByTheClaimPanelsButton()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToHome();
                GameServer.Player player = server.store.players[menu.injectionBinder.GetInstance<IUserModel>().id];
                // Five PvP matches that a second player surrenders, completed as its device does: 125 cred, past the season's 100.
                ServerNetwork other = ServerNetwork.LogIn(server.baseUrl, "device-opponent");
                for (int match = 0; match < 5; match++)
                {
                    var create = new CreateMatchRequestVO(MatchType.PVP, "map_1", player.id, null, new Dictionary<string, string>(), "pvp_1");
                    create.onSuccess = created => other.ExecuteRequest(new CompleteMatchRequestVO(created.matches[0].match_id, MatchServerState.COMPLETED_SURRENDER, player.id, true));
                    other.ExecuteRequest(create);
                }
                var leaderboards = menu.injectionBinder.GetInstance<ILeaderboardService>();
                menu.injectionBinder.GetInstance<INotificationService>().ForceNotificationPull();
                StartTests.Run(300, () => leaderboards.IsPrizeReadyToClaim());
                long hard = (long)player.Tagged(new[] { CurrencyType.CURRENCY_HARD_ID }).Single()["quantity"];

                UICamera.Notify(GameObject.Find("info_bar/NavBar/Leaderboards"), "OnClick", null);
                LeaderboardView view = null;
                StartTests.Run(300, () => (view = Object.FindObjectOfType<LeaderboardView>()) != null && view.claimPrizePanel.activeSelf);
                // The panel tells the rank (the player alone leads the ranked board) and the prize's text.
                Assert.Equal(string.Format(Localization.Get("LEADERBOARD_CLAIM_INFO"), 1), view.prizeRankLabel.localizedText);
                Assert.Equal("10 hard currency", view.prizeInfoLabel.localizedText);
                UICamera.Notify(view.claimPrizeInputDetectable.gameObject, "OnClick", null);
                StartTests.Run(300, () => !leaderboards.IsPrizeReadyToClaim() && view.gridView.gameObject.activeSelf);
                Assert.False(leaderboards.IsPrizeReadyToClaim());
                Assert.Equal(hard + 10, (long)player.Tagged(new[] { CurrencyType.CURRENCY_HARD_ID }).Single()["quantity"]);
            }
        }
    }
}
