using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// A daily quest the server keeps for the player, read and redeemed through the quest service.
    /// </summary>
    [Collection("PlayerLoop")]
    public class QuestTests
    {
        [Fact]
        public void AReadyQuestIsRedeemedOnceForItsRewardAndIsThenCompleted()
        {
            using (var menu = new MenuScene())
            using (var server = new GameServer.Server(Path.Combine(PlayerLoop.resourcesPath, "Server"), "127.0.0.1", ServerNetwork.FreePort()))
            {
                server.Start();
                var network = ServerNetwork.LogIn(server.baseUrl, "device-quester");
                var quest = new QuestVO { id = "quest_win", type = QuestConstants.QUEST_DAILY, state = QuestConstants.QUEST_STATE_READY, reward_records = new List<List<ProductRecordVO>> { new List<ProductRecordVO> { new ProductRecordVO { id = CurrencyType.CURRENCY_SOFT_ID, quantity = 50 } } } };
                network.ExecuteRequest(new CreateItemRequestVO(new List<string> { InventoryCategory.QUEST_MANAGER.id }, 1, JsonConvert.SerializeObject(quest)));
                var quests = (QuestService)menu.Get<IQuestService>();
                quests.networkService = network;
                ((InventoryService)quests.inventoryService).networkService = network;
                quests.UpdateQuests();
                string itemId = quests.DailyQuests().Single().item_id;

                List<ItemVO> balance = null;
                quests.RedeemQuest(itemId, (currency, items, redeemed, success) => balance = currency);
                Assert.Equal(1050, balance.Single(c => c.template_id == CurrencyType.CURRENCY_SOFT_ID).quantity);
                Assert.Equal(QuestConstants.QUEST_STATE_COMPLETED, quests.GetQuestForItem(itemId).state);
                Assert.Empty(quests.DailyQuests());
                bool? again = null;
                quests.RedeemQuest(itemId, (currency, items, redeemed, success) => again = success);
                Assert.False(again);
            }
        }
    }
}
