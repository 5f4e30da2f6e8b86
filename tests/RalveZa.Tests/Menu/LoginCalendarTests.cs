using System.Linq;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The daily login calendar of the season leaderboard, as the leaderboard window opens it: its first day is
    /// claimed through the rewards service on the server stand-in, and the next day waits for its time.
    /// </summary>
    [Collection("BattleCore")]
    public class LoginCalendarTests
    {
        [Fact]
        public void TheSeasonsFirstDayIsClaimedForItsRewardAndTheNextDayWaits()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToMenu();
                var calendar = menu.injectionBinder.GetInstance<ILoginCalendarService>();
                AchievementVO ready = null;
                menu.injectionBinder.GetInstance<ILeaderboardService>().RefreshActiveLeaderboards().Then(vos => ready = calendar.ReadyToClaimLoginAchievement());
                StartTests.Run(300, () => ready != null);
                Assert.Equal("login_day_1", ready.id);

                ClaimAchievementResponseVO claimed = null;
                menu.injectionBinder.GetInstance<ClaimAchievementResponseSignal>().AddListener(vo => claimed = vo);
                calendar.GetLoginCalendarReward(ready.id);
                StartTests.Run(300, () => claimed != null);

                Assert.Equal(110, claimed.currency_balance.Single(c => c.template_id == CurrencyType.CURRENCY_HARD_ID).quantity);
                Assert.Null(calendar.ReadyToClaimLoginAchievement());
                Assert.True(calendar.TimeUntilNextReward() > 0);
            }
        }
    }
}
