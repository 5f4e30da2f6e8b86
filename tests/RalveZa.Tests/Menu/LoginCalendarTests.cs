using System.Linq;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The daily login calendar of the season leaderboard, which the start's leaderboards begin, as home's LoginCalendar
    /// button opens it: the season reward's info shows its tool tip, today's day is claimed by its redeem button for its
    /// reward, and the next day waits until tomorrow.
    /// </summary>
    [Collection("BattleCore")]
    public class LoginCalendarTests
    {
        [Fact]
        public void HomesLoginCalendarShowsTheDaysWhoseRedeemButtonClaimsTodaysRewardAndTheNextDayWaits()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToHome();
                var navigation = menu.injectionBinder.GetInstance<INavigationService>();
                StartTests.Run(600, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                UICamera.Notify(GameObject.Find("home/LoginCalendar"), "OnClick", null);
                StartTests.Run(300, () => Object.FindObjectsOfType<LoginCalendarEntryView>().Length == 2);
                Assert.True(navigation.IsViewOnTop(ViewId.DAILY_LOGIN_REWARDS));
                LoginCalendarEntryView[] days = Object.FindObjectsOfType<LoginCalendarEntryView>().OrderBy(day => day.associatedAchievementId).ToArray();
                Assert.Equal(new[] { "login_day_1", "login_day_2" }, days.Select(day => day.associatedAchievementId));
                Assert.False(days[1].redeemButton.isEnabled);

                // With no season reward record, the season reward's info plays its tool tip, which stays shown.
                LoginCalendarView view = days[0].GetComponentInParent<LoginCalendarView>();
                UICamera.Notify(view.seasonRewardInfoButton.gameObject, "OnClick", null);
                PlayerLoop.Run(3);
                Assert.True(view.seasonRewardToolTip.IsActive());
                Assert.Equal("Season rewards", view.seasonRewardToolTip.bodyLabel.localizedText);

                ClaimAchievementResponseVO claimed = null;
                menu.injectionBinder.GetInstance<ClaimAchievementResponseSignal>().AddListener(vo => claimed = vo);
                UICamera.Notify(days[0].redeemButton.gameObject, "OnClick", null);
                StartTests.Run(300, () => claimed != null);

                Assert.Equal(110, claimed.currency_balance.Single(c => c.template_id == CurrencyType.CURRENCY_HARD_ID).quantity);
                var calendar = menu.injectionBinder.GetInstance<ILoginCalendarService>();
                Assert.Null(calendar.ReadyToClaimLoginAchievement());
                Assert.InRange(calendar.TimeUntilNextReward(), 1, 24 * 60 * 60 * 1000);
            }
        }
    }
}
