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

        /// <summary>Home's daily quests button, on the program started on the device: the quest's cell.</summary>
        static DailyQuestCellView OpenDailyQuests(UISceneContext menu)
        {
            var navigation = menu.injectionBinder.GetInstance<INavigationService>();
            StartTests.Run(600, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS) && menu.injectionBinder.GetInstance<IQuestService>().DailyQuests().Count > 0);
            UICamera.Notify(UnityEngine.GameObject.Find("home/DailyQuests"), "OnClick", null);
            StartTests.Run(300, () => UnityEngine.Object.FindObjectOfType<DailyQuestCellView>() != null);
            Assert.True(navigation.IsViewOnTop(ViewId.DAILY_QUEST));
            return UnityEngine.Object.FindObjectOfType<DailyQuestCellView>();
        }

        [Fact]
        public void HomesDailyQuestsListTheQuestAdvancedByWinsWhoseCellRedeemsItOnceMet()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                string device = StartTests.NewDevice();
                var menu = StartTests.StartToHome(device);
                var quests = menu.injectionBinder.GetInstance<IQuestService>();
                QuestVO daily = quests.DailyQuests().Single();
                Assert.Equal("quest_win_2", daily.id);
                // Not met yet, its cell's click redeems nothing.
                UICamera.Notify(OpenDailyQuests(menu).gameObject, "OnClick", null);
                StartTests.Run(100, () => false);
                Assert.Equal(QuestConstants.QUEST_STATE_READY, quests.GetQuestForItem(daily.item_id).state);

                // Two wins meet it: the program started again lists it met, and its cell's click redeems it.
                WinMatch(menu);
                WinMatch(menu);
                StartTests.EndProgram();
                menu = StartTests.StartToMenu(device);
                quests = menu.injectionBinder.GetInstance<IQuestService>();
                UICamera.Notify(OpenDailyQuests(menu).gameObject, "OnClick", null);
                StartTests.Run(300, () => quests.GetQuestForItem(daily.item_id).state == QuestConstants.QUEST_STATE_COMPLETED);

                Assert.Equal(QuestConstants.QUEST_STATE_COMPLETED, quests.GetQuestForItem(daily.item_id).state);
                Assert.Equal(110, (long)server.store.players[menu.injectionBinder.GetInstance<IUserModel>().id].Tagged(new[] { CurrencyType.CURRENCY_HARD_ID }).Single()["quantity"]);
                Assert.Empty(quests.DailyQuests());
            }
        }
    }
}
