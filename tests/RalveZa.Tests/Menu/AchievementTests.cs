/*
 * Claims the player's one available achievement three times: before any win the claim fails, after
 * QuestTests.WinMatch counts one won match it succeeds, and a repeat claim fails again. Each
 * request answers asynchronously, so StartTests.Run polls a flag before the next step asserts.
 */
using System.Linq;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// An achievement of the game data earned by the matches the player wins (the events the server counts, which
    /// the client reads from the match's completion) and claimed through the rewards service, over the server stand-in.
    /// </summary>
    [Collection("BattleCore")]
    public class AchievementTests
    {
        [Fact]
        public void AnAchievementIsEarnedByAWinAndIsThenClaimedOnceForItsRewardEntry()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToMenu();
                var rewards = menu.injectionBinder.GetInstance<IRewardsService>();
                // Single fails the test unless exactly one achievement is available.
                AchievementVO firstWin = rewards.AvailableAchievements().Single();
                ClaimAchievementResponseVO response = null;
                menu.injectionBinder.GetInstance<ClaimAchievementResponseSignal>().AddListener(vo => response = vo);
                // Null means no answer yet, so the wait ends only when the claim has failed.
                bool? failed = null;
                rewards.ClaimAchievement(firstWin.id).Fail(e => failed = true);
                StartTests.Run(300, () => failed != null);
                Assert.True(failed);
                Assert.False(rewards.IsClaimedAchievement(firstWin));
                Assert.Equal(0, rewards.GetNumberOfEvents(GameServer.Progress.MATCH_WON));

                QuestTests.WinMatch(menu);
                Assert.Equal(1, rewards.GetNumberOfEvents(GameServer.Progress.MATCH_WON));
                string claimed = null;
                rewards.ClaimAchievement(firstWin.id).Then(id => claimed = id);
                StartTests.Run(300, () => claimed != null);
                Assert.True(rewards.IsClaimedAchievement(firstWin));
                // The balance comes from the signal's response captured above, not from the
                // inventory.
                Assert.Equal(110, response.currency_balance.Single(c => c.template_id == CurrencyType.CURRENCY_HARD_ID).quantity);
                // Without this reset, the wait below would end at once on the first failure's
                // value.
                failed = null;
                rewards.ClaimAchievement(firstWin.id).Fail(e => failed = true);
                StartTests.Run(300, () => failed != null);
                Assert.True(failed);
            }
        }
    }
}
