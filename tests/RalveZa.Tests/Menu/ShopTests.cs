/*
 * Drives the shop end to end over a locally started game server. After the start reaches home, the
 * test opens the shop and buys entries by clicking their cells and the confirm dialog. After each
 * purchase it checks the client's balances, the server store's balances, the completion signal and
 * the input state. A second test reads a player's profile as another player sees it, swapping the
 * profile service's network service between two logged-in devices. The helpers resolve services
 * from the menu context's injection binder and pump the loop with StartTests.Run or PlayerLoop.Run
 * between steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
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
        /// <summary>
        /// Starts a separate server on a free local port, for the test that builds a bare MenuScene
        /// rather than going through the start.
        /// </summary>
        private static GameServer.Server StartServer()
        {
            var server = new GameServer.Server(Path.Combine(PlayerLoop.resourcesPath, "Server"), "127.0.0.1", ServerNetwork.FreePort());
            server.Start();
            return server;
        }

        /// <summary>The shop's entries of the tags a shop cell lists, each as a cell's purchase data.</summary>
        internal static Dictionary<string, PurchaseEntryData> ShopEntries(UISceneContext menu)
        {
            GetProductEntryResponseVO shop = null;
            // The callback only stores the response and does not check the success flag. shop is
            // read only after the wait, so if no response has arrived by then, the dereference
            // below throws.
            menu.injectionBinder.GetInstance<IProductService>().RequestProductEntriesByTags(new List<string> { "shop_entry", "shop_store", "shop_cards" }, (response, success) => shop = response);
            StartTests.Run(300, () => shop != null);
            // Each entry becomes purchase data with a quantity of 1, keyed by entry id; a
            // duplicate id would make ToDictionary throw.
            return shop.items.ToDictionary(e => e.id, e => new PurchaseEntryData(e.id, e.product_records, e.price, 1));
        }

        /// <summary>The shop cell's click, then the confirm dialog's action button; the dialog.</summary>
        internal static ConfirmDialogView Buy(string entry)
        {
            // First throws if no cell on screen has this entry id.
            UICamera.Notify(Object.FindObjectsOfType<ShopItemButtonView>().First(i => i.purchaseData.shopEntryId == entry).button.gameObject, "OnClick", null);
            // 30 steps let the confirm dialog open before it is looked up.
            PlayerLoop.Run(30);
            var dialog = Object.FindObjectOfType<ConfirmDialogView>();
            // The action button is clicked only when it is enabled. A purchase the player can't
            // afford therefore leaves the dialog open for the caller to inspect and cancel.
            if (dialog.actionButton.isEnabled) UICamera.Notify(dialog.actionButton.gameObject, "OnClick", null);
            return dialog;
        }

        [Fact]
        public void ShopEntriesAreBoughtThroughTheConfirmDialogUntilCurrencyIsShortAndAnInAppPurchaseIsAnsweredUnpaidAndInputComesBackEachTime()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToHome();
                var user = menu.injectionBinder.GetInstance<IUserModel>();
                var input = menu.injectionBinder.GetInstance<IInputService>();
                var completed = new List<bool>();
                menu.injectionBinder.GetInstance<PurchaseCompleteSignal>().AddListener((items, success) => completed.Add(success));
                Func<string, long> serverBalance = id => (long)server.store.players.Values.Single().Currency().Single(c => (string)c["template_id"] == id)["quantity"];
                StartTests.Run(600, () => GameObject.Find("info_bar/NavBar/Shop") != null);
                UICamera.Notify(GameObject.Find("info_bar/NavBar/Shop"), "OnClick", null);
                // Waits until all six shop cells exist before any Buy looks for one.
                StartTests.Run(300, () => Object.FindObjectsOfType<ShopItemButtonView>().Length == 6);

                // Each of the ten buys waits until its own completion is recorded and input is
                // back on, so purchases never overlap.
                for (int i = 1; i <= 10; i++)
                {
                    Buy("soft_currency_pack");
                    // The lambda reads i during this iteration's wait, so it compares against the
                    // count expected after this buy.
                    StartTests.Run(300, () => completed.Count == i && input.GetInputState());
                }
                Assert.Equal(Enumerable.Repeat(true, 10), completed);
                Assert.Equal(6000, user.softBalance);
                // The server's hard balance is 0 after the ten packs, and the next buy of the same
                // pack finds its button off.
                Assert.Equal(0, serverBalance(CurrencyType.CURRENCY_HARD_ID));
                Assert.Equal("6,000", Object.FindObjectOfType<InfoBarCurrencyView>().softCurrencyLabel.localizedText);
                // Short of currency: the dialog's button is off, and its cancel closes it.
                var dialog = Buy("soft_currency_pack");
                Assert.False(dialog.actionButton.isEnabled);
                UICamera.Notify(dialog.cancelInputDetectable.gameObject, "OnClick", null);
                PlayerLoop.Run(30);
                Assert.False(dialog.gameObject.activeInHierarchy);

                // A card: its dialog stays for its unlock, the card's skins are given.
                dialog = Buy("card_tank_1");
                // The card purchase is the eleventh completion, because the cancelled buy above
                // added none.
                StartTests.Run(300, () => completed.Count == 11 && input.GetInputState());
                Assert.True(completed.Last());
                Assert.Equal(5, menu.injectionBinder.GetInstance<IUnitInventoryService>().NumberOfUnitSkinsOwned("unit_skin_tank"));
                // The card costs 80 soft: 6000 - 80 = 5920, which the info bar then shows as
                // "5,920".
                Assert.Equal(6000 - 80, serverBalance(CurrencyType.CURRENCY_SOFT_ID));
                Assert.Equal("5,920", Object.FindObjectOfType<InfoBarCurrencyView>().softCurrencyLabel.localizedText);
                UICamera.Notify(dialog.cancelInputDetectable.gameObject, "OnClick", null);
                PlayerLoop.Run(30);

                // The in-app purchase's dialog shows the price the billing stand-in answers, the catalog's (199 cents);
                // the purchase reaches the billing stand-in, which answers unpaid.
                dialog = Buy("hard_currency_pack");
                // The expected text is 1.99 formatted as currency in the test's current culture,
                // so the check holds whatever culture it runs in.
                Assert.Equal(1.99f.ToString("C", System.Globalization.CultureInfo.CurrentCulture), dialog.actionButton.costLabel.localizedText);
                StartTests.Run(300, () => completed.Count == 12 && input.GetInputState());
                // The twelfth completion reports failure, and neither the server's nor the
                // client's hard balance moves.
                Assert.False(completed.Last());
                Assert.Equal(0, serverBalance(CurrencyType.CURRENCY_HARD_ID));
                Assert.Equal(0, user.hardBalance);

                // Short of currency through the purchase signal: refused with the insufficient funds message.
                menu.injectionBinder.GetInstance<PurchaseSignal>().Dispatch(ShopEntries(menu)["soft_currency_pack"]);
                PlayerLoop.Run(30);
                var message = Object.FindObjectOfType<MessageView>();
                Assert.True(message.gameObject.activeInHierarchy);
                Assert.Equal("Not enough gems. Get more in the shop?", message.messageLabel.localizedText);
                UICamera.Notify(message.confirmButton.gameObject, "OnClick", null);
                PlayerLoop.Run(30);
                Assert.False(message.gameObject.activeInHierarchy);
                // The count stays at 12: the refused purchase sends no completion, and input is on
                // again once the message is confirmed.
                Assert.Equal(12, completed.Count);
                Assert.True(input.GetInputState());
            }
        }

        [Fact]
        public void APlayersProfileShowsThePictureTheyChoseAndTheirSelectedDeck()
        {
            using (var menu = new MenuScene())
            using (var server = StartServer())
            {
                var owner = ServerNetwork.LogIn(server.baseUrl, "device-owner");
                // Builds two decks with index 1 selected; the second deck holds only TANK in its
                // second list. The profile must report this selected deck, not the first, empty
                // one.
                var decks = new UnitDeckColectionVO(new List<UnitDeckVO> { new UnitDeckVO(), new UnitDeckVO(new List<string>(), new List<string> { "TANK" }, new List<string>()) }) { selectedDeckCollectionIndex = 1 };
                // The decks are stored on the server as an item in the unit deck collection
                // category, with the decks' JSON as its data.
                owner.ExecuteRequest(new CreateItemRequestVO(new List<string> { InventoryCategory.UNIT_DECK_COLLECTION.id }, 1, Newtonsoft.Json.JsonConvert.SerializeObject(decks), string.Empty));
                // The cast exposes networkService, which the test sets by hand to act first as the
                // owner and then as a viewer.
                var profiles = (PlayerProfileService)menu.Get<IPlayerProfileService>();
                profiles.networkService = owner;
                profiles.SetProfilePicture("pic_2");

                profiles.networkService = ServerNetwork.LogIn(server.baseUrl, "device-viewer");
                GetPlayerProfileResponseVO profile = null;
                // No loop runs between this call and the reads below, so the callback must have
                // run before RequestPlayerProfile returns.
                profiles.RequestPlayerProfile(owner.login.turbo_user_id, (response, success) => profile = response);

                Assert.Equal(owner.login.name, profile.target_name);
                // The picture the viewer sees matches the menu user model's photo_url and ends
                // with the chosen picture id.
                Assert.Equal(menu.Get<IUserModel>().photo_url, profile.target_photo_url);
                Assert.EndsWith("pic_2", profile.target_photo_url);
                Assert.Equal(new[] { "TANK" }, profiles.GetDeckFromProfileResponse(profile).unitClasses);
            }
        }
    }
}
