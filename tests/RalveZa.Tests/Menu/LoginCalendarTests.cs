using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The daily login calendar of the season leaderboard, as the leaderboard window opens it: today's day is
    /// claimed through the rewards service on the server stand-in, and the next day waits until tomorrow. The
    /// leaderboards it refreshes hold the season's rewards and the tournament (casual) running now.
    /// </summary>
    [Collection("BattleCore")]
    public class LoginCalendarTests
    {
        [Fact]
        public void TodaysDayIsClaimedForItsRewardAndTheNextDayWaitsUntilTomorrow()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToMenu();
                var calendar = menu.injectionBinder.GetInstance<ILoginCalendarService>();
                Dictionary<string, LeaderboardVO> leaderboards = null;
                AchievementVO ready = null;
                menu.injectionBinder.GetInstance<ILeaderboardService>().RefreshActiveLeaderboards().Then(vos => { leaderboards = vos; ready = calendar.ReadyToClaimLoginAchievement(); });
                StartTests.Run(300, () => ready != null);
                Assert.Equal("login_day_1", ready.id);

                ClaimAchievementResponseVO claimed = null;
                menu.injectionBinder.GetInstance<ClaimAchievementResponseSignal>().AddListener(vo => claimed = vo);
                calendar.GetLoginCalendarReward(ready.id);
                StartTests.Run(300, () => claimed != null);

                Assert.Equal(110, claimed.currency_balance.Single(c => c.template_id == CurrencyType.CURRENCY_HARD_ID).quantity);
                Assert.Null(calendar.ReadyToClaimLoginAchievement());
                Assert.InRange(calendar.TimeUntilNextReward(), 1, 24 * 60 * 60 * 1000);

                var products = menu.injectionBinder.GetInstance<IProductService>();
                StartTests.Run(300, () => leaderboards[LeaderboardService.LEADERBOARD_TYPE_SEASON].reward_ids.All(reward => products.GetCachedProduct(reward["reward"]) != null));
                Assert.NotEmpty(leaderboards[LeaderboardService.LEADERBOARD_TYPE_SEASON].reward_ids);
                Assert.All(leaderboards[LeaderboardService.LEADERBOARD_TYPE_SEASON].reward_ids, reward => Assert.NotNull(products.GetCachedProduct(reward["reward"])));
                LeaderboardVO tournament = leaderboards[LeaderboardService.LEADERBOARD_TYPE_CASUAL];
                long now = menu.injectionBinder.GetInstance<IServerTimeService>().GetServerTimeSinceEpoch();
                Assert.InRange(now, tournament.date_begin, tournament.date_end - 1);
            }
        }
    }
}
