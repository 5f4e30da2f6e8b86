using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The daily quest the server gives the player at the start, advanced by the matches the player wins and read
    /// (its quest_updated notification) and redeemed through the quest service.
    /// </summary>
    [Collection("BattleCore")]
    public class QuestTests
    {
        /// <summary>A mission's match made from the menu and completed as won by the player.</summary>
        internal static void WinMatch(UISceneContext menu)
        {
            var matches = menu.injectionBinder.GetInstance<IMatchService>();
            MatchVO created = null, won = null;
            matches.CreateMissionMatch("mission_1", true).Then(match => created = match);
            StartTests.Run(300, () => created != null);
            matches.CompleteMatch(created.match_id, MatchServerState.COMPLETED_VICTORY, menu.injectionBinder.GetInstance<IUserModel>().id, false,
                (match, balance, items, updated) => won = match, error => Assert.Fail(error));
            StartTests.Run(300, () => won != null);
        }

        [Fact]
        public void TheDailyQuestAdvancedByWinsIsRedeemedOnceForItsRewardAndIsThenCompleted()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToMenu();
                var quests = menu.injectionBinder.GetInstance<IQuestService>();
                var notifications = menu.injectionBinder.GetInstance<INotificationService>();
                StartTests.Run(300, () => quests.DailyQuests().Count > 0);
                QuestVO daily = quests.DailyQuests().Single();
                Assert.Equal("quest_win_2", daily.id);
                Assert.Equal(0, daily.progress_tracked[GameServer.Progress.MATCH_WON]);
                string itemId = daily.item_id;
                bool? redeemed = null;
                List<ItemVO> balance = null;
                QuestRedeemedHandler redeem = (currency, items, quest, success) => { redeemed = success; balance = currency; };

                WinMatch(menu);
                notifications.ForceNotificationPull();
                StartTests.Run(300, () => quests.GetQuestForItem(itemId).progress_tracked[GameServer.Progress.MATCH_WON] == 1);
                quests.RedeemQuest(itemId, redeem);
                StartTests.Run(300, () => redeemed != null);
                Assert.False(redeemed);

                WinMatch(menu);
                notifications.ForceNotificationPull();
                StartTests.Run(300, () => quests.GetQuestForItem(itemId).isQuestProgressFulfilled);
                redeemed = null;
                quests.RedeemQuest(itemId, redeem);
                StartTests.Run(300, () => redeemed != null);
                Assert.True(redeemed);
                Assert.Equal(110, balance.Single(c => c.template_id == CurrencyType.CURRENCY_HARD_ID).quantity);
                Assert.Equal(QuestConstants.QUEST_STATE_COMPLETED, quests.GetQuestForItem(itemId).state);
                Assert.Empty(quests.DailyQuests());
                redeemed = null;
                quests.RedeemQuest(itemId, redeem);
                StartTests.Run(300, () => redeemed != null);
                Assert.False(redeemed);
            }
        }
    }
}
