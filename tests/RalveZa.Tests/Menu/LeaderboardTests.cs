using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The leaderboards as the menu asks for them, once the program has started and logged in.
    /// </summary>
    [Collection("BattleCore")]
    public class LeaderboardTests
    {
        [Fact]
        public void TheRankedLeaderboardInPlayRanksThePlayersAndFindsThePlayer()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var leaderboards = StartTests.StartToMenu().injectionBinder.GetInstance<ILeaderboardService>();
                LeaderboardModel model = null;
                leaderboards.RefreshActiveLeaderboards().Then(vos => leaderboards.GetInitialLeaderboardScores(LeaderboardService.LEADERBOARD_TYPE_RANKED, (m, success) => model = m));
                StartTests.Run(300, () => model != null);

                Assert.Equal("Ranked", model.leaderboardVO.name);
                Assert.True(model.containsUser);
            }
        }
    }
}
