using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The shop and profiles as the main context binds them, over the server stand-in.
    /// </summary>
    [Collection("PlayerLoop")]
    public class ShopTests
    {
        private class Rewards : IRewardsHandler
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

        [Fact]
        public void AShopEntryIsBoughtWithCurrencyThroughThePurchaseCommandAndAStoreReceiptIsAnsweredUnpaid()
        {
            using (var menu = new MenuScene())
            using (var server = StartServer())
            {
                var network = ServerNetwork.LogIn(server.baseUrl, "device-shop");
                ((ProductService)menu.Get<IProductService>()).networkService = network;
                var purchases = (PurchaseService)menu.Get<IPurchaseService>();
                purchases.networkService = network;
                var user = menu.Get<IUserModel>();
                menu.Get<UpdateBalanceSignal>().Dispatch(network.login.currency_balance, false);
                Assert.Equal(1000, user.softBalance);

                ProductEntryVO entry = null;
                menu.Get<IProductService>().RequestProductEntriesByTags(new List<string> { "shop_entry" }, (response, success) => entry = response.items.Single());
                Assert.Same(entry, menu.Get<IProductService>().GetCachedProduct("soft_currency_pack"));
                var rewards = new Rewards();
                var purchase = new PurchaseEntryData(entry.id, entry.product_records, entry.price, 1) { rewardsHandler = rewards };
                menu.Get<PurchaseSignal>().Dispatch(purchase);

                Assert.Equal(new[] { "currency_soft x500" }, rewards.granted);
                Assert.Equal(1500, user.softBalance);
                Assert.Equal(90, user.hardBalance);
                Assert.False(purchases.ValidatePayment(new Dictionary<string, int> { { CurrencyType.CURRENCY_HARD_ID, 91 } }));

                bool? paid = null;
                var store = new PurchaseEntryData { shopEntryId = "hard_currency_pack", quantity = 1, payment = new Dictionary<string, int> { { CurrencyType.platformReceipt, 0 } } };
                purchases.RequestPurchase(store, (response, success) => paid = success);
                Assert.False(paid);
                Assert.Equal(90, (long)server.store.players[network.login.turbo_user_id].Currency().Single(c => (string)c["template_id"] == CurrencyType.CURRENCY_HARD_ID)["quantity"]);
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
