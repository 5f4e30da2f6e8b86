using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The shop, as its cells' purchase signal (PurchaseCommand) buys from the menu after the start, and profiles as
    /// the main context binds them, over the server stand-in.
    /// </summary>
    [Collection("PlayerLoop")]
    public class ShopTests
    {
        internal class Rewards : IRewardsHandler
        {
            public readonly List<string> granted = new List<string>();
            public void HandleRewards(string productId, long quantity) { granted.Add(productId + " x" + quantity); }
        }

        private static GameServer.Server StartServer()
        {
            var server = new GameServer.Server(Path.Combine(PlayerLoop.resourcesPath, "Server"), "127.0.0.1", ServerNetwork.FreePort());
            server.Start();
            return server;
        }

        /// <summary>The shop's entries of the tags a shop cell lists, each as a cell's purchase data, its rewards to the handler.</summary>
        internal static Dictionary<string, PurchaseEntryData> ShopEntries(UISceneContext menu, IRewardsHandler rewards)
        {
            GetProductEntryResponseVO shop = null;
            menu.injectionBinder.GetInstance<IProductService>().RequestProductEntriesByTags(new List<string> { "shop_entry", "shop_store", "shop_cards" }, (response, success) => shop = response);
            StartTests.Run(300, () => shop != null);
            return shop.items.ToDictionary(e => e.id, e => new PurchaseEntryData(e.id, e.product_records, e.price, 1) { rewardsHandler = rewards });
        }

        [Fact]
        public void ShopEntriesAreBoughtWithCurrencyUntilItIsShortAndAnInAppPurchaseIsAnsweredUnpaidAndInputComesBackEachTime()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToMenu();
                var user = menu.injectionBinder.GetInstance<IUserModel>();
                var input = menu.injectionBinder.GetInstance<IInputService>();
                var purchase = menu.injectionBinder.GetInstance<PurchaseSignal>();
                var rewards = new Rewards();
                var entries = ShopEntries(menu, rewards);
                var completed = new List<bool>();
                menu.injectionBinder.GetInstance<PurchaseCompleteSignal>().AddListener((items, success) => completed.Add(success));

                for (int i = 1; i <= 10; i++)
                {
                    purchase.Dispatch(entries["soft_currency_pack"]);
                    StartTests.Run(300, () => completed.Count == i);
                }
                Assert.Equal(Enumerable.Repeat("currency_soft x500", 10), rewards.granted);
                Assert.Equal(6000, user.softBalance);
                Assert.Equal(0, user.hardBalance);
                // Short of currency: refused with the insufficient funds message, input back once it is answered.
                purchase.Dispatch(entries["soft_currency_pack"]);
                PlayerLoop.Run(30);
                var message = Object.FindObjectOfType<MessageView>();
                Assert.True(message.gameObject.activeInHierarchy);
                Assert.Equal("Not enough gems. Get more in the shop?", message.messageLabel.localizedText);
                UICamera.Notify(message.confirmButton.gameObject, "OnClick", null);
                PlayerLoop.Run(30);
                Assert.False(message.gameObject.activeInHierarchy);
                Assert.Equal(10, completed.Count);
                Assert.Equal(10, rewards.granted.Count);
                Assert.Equal(6000, user.softBalance);
                Assert.Equal(0, user.hardBalance);
                Assert.True(input.GetInputState());

                purchase.Dispatch(entries["card_tank_1"]);
                StartTests.Run(300, () => completed.Count == 11);
                Assert.Equal("unit_skin_tank x5", rewards.granted.Last());
                Assert.Equal(5, menu.injectionBinder.GetInstance<IUnitInventoryService>().NumberOfUnitSkinsOwned("unit_skin_tank"));

                purchase.Dispatch(entries["hard_currency_pack"]);
                Assert.False(input.GetInputState());
                StartTests.Run(300, () => completed.Count == 12);
                Assert.False(completed.Last());
                Assert.True(input.GetInputState());
                Assert.Equal(0, (long)server.store.players.Values.Single().Currency().Single(c => (string)c["template_id"] == CurrencyType.CURRENCY_HARD_ID)["quantity"]);
            }
        }

        [Fact]
        public void APlayersProfileShowsThePictureTheyChoseAndTheirSelectedDeck()
        {
            using (var menu = new MenuScene())
            using (var server = StartServer())
            {
                var owner = ServerNetwork.LogIn(server.baseUrl, "device-owner");
                var decks = new UnitDeckColectionVO(new List<UnitDeckVO> { new UnitDeckVO(), new UnitDeckVO(new List<string>(), new List<string> { "TANK" }, new List<string>()) }) { selectedDeckCollectionIndex = 1 };
                owner.ExecuteRequest(new CreateItemRequestVO(new List<string> { InventoryCategory.UNIT_DECK_COLLECTION.id }, 1, Newtonsoft.Json.JsonConvert.SerializeObject(decks), string.Empty));
                var profiles = (PlayerProfileService)menu.Get<IPlayerProfileService>();
                profiles.networkService = owner;
                profiles.SetProfilePicture("pic_2");

                profiles.networkService = ServerNetwork.LogIn(server.baseUrl, "device-viewer");
                GetPlayerProfileResponseVO profile = null;
                profiles.RequestPlayerProfile(owner.login.turbo_user_id, (response, success) => profile = response);

                Assert.Equal(owner.login.name, profile.target_name);
                Assert.Equal(menu.Get<IUserModel>().photo_url, profile.target_photo_url);
                Assert.EndsWith("pic_2", profile.target_photo_url);
                Assert.Equal(new[] { "TANK" }, profiles.GetDeckFromProfileResponse(profile).unitClasses);
            }
        }
    }
}
