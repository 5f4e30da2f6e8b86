using System.Linq;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// A gacha pack of the shop bought through the confirm dialog and opened by the card reveal that follows
    /// (GachaRequestVO): it gives what the gacha data draws for it, its coins to the balance and its cards among the
    /// unit data's skins. Then one bought and opened on the opening screen from home's gacha button.
    /// </summary>
    [Collection("BattleCore")]
    public class GachaTests
    {
        [Fact]
        public void ABoughtPackIsOpenedByTheCardRevealForTheCoinsAndCardsItsGachaDataDraws()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToHome();
                StartTests.Run(600, () => GameObject.Find("info_bar/NavBar/Shop") != null);
                UICamera.Notify(GameObject.Find("info_bar/NavBar/Shop"), "OnClick", null);
                StartTests.Run(300, () => Object.FindObjectsOfType<ShopItemButtonView>().Length == 6);
                ShopTests.Buy("gacha_basic");
                GachaCardReveal2DView reveal = null;
                StartTests.Run(300, () => (reveal = Object.FindObjectOfType<GachaCardReveal2DView>()) != null && reveal.cards.Any(card => card.gameObject.activeSelf));

                GachaInfoVO gacha = menu.injectionBinder.GetInstance<IGachaInfoDataProvider>().gachaData.Single(g => g.id == "gacha_basic");
                var player = server.store.players.Values.Single();
                Assert.Equal(1000 - 100 + gacha.coins, (long)player.Currency().Single(c => (string)c["template_id"] == CurrencyType.CURRENCY_SOFT_ID)["quantity"]);
                Assert.Equal(1000 - 100 + gacha.coins, menu.injectionBinder.GetInstance<IUserModel>().softBalance);
                Assert.Equal(1 + gacha.cards, reveal.cards.Count(card => card.gameObject.activeSelf));
                var skins = menu.injectionBinder.GetInstance<IUnitDataProvider>().skinVisualLookup.Keys;
                Assert.Equal(gacha.cards, menu.injectionBinder.GetInstance<IInventoryService>().GetItemsByTagId(new[] { InventoryCategory.UNITSKIN.id }).Count(card => skins.Contains(card.template_id)));
                Assert.Empty(player.Tagged(new[] { InventoryCategory.GACHA.id }));

                // The opening screen, from home: its buy button gives a box, a tap on the box opens it on the server.
                UICamera.Notify(reveal.dismissInputDetectable.gameObject, "OnClick", null);
                UICamera.Notify(GameObject.Find("info_bar/NavBar/Home"), "OnClick", null);
                StartTests.Run(300, () => menu.injectionBinder.GetInstance<INavigationService>().IsViewOnTop(ViewId.HEADQUARTERS));
                UICamera.Notify(GameObject.Find("home/Gacha"), "OnClick", null);
                GachaItemRevealView box = null;
                StartTests.Run(300, () => (box = Object.FindObjectOfType<GachaItemRevealView>()) != null && box.buyButton.purchaseEntryData != null);
                Assert.Equal(0, box.numOwnedGachas);
                UICamera.Notify(box.buyButton.purchaseButton.gameObject, "OnClick", null);
                StartTests.Run(300, () => box.numOwnedGachas == 1);
                // The last crate, held until the server has answered (its reveal then counts what the cache holds).
                UICamera.Notify(box.inputDetectable.gameObject, "OnPress", true);
                StartTests.Run(300, () => box.modelScalerView.HasUnit());
                UICamera.Notify(box.inputDetectable.gameObject, "OnPress", false);
                StartTests.Run(300, () => box.rewardCollectInputDetectable.gameObject.activeSelf);
                Assert.Equal(0, box.numOwnedGachas);
                Assert.Empty(player.Tagged(new[] { InventoryCategory.GACHA.id }));
                Assert.True(box.rewardCollectInputDetectable.gameObject.activeSelf);
                // Its collect ends the opening: the box is shown again, none owned.
                UICamera.Notify(box.rewardCollectInputDetectable.gameObject, "OnClick", null);
                StartTests.Run(300, () => box.boxParent.gameObject.activeSelf && !box.rewardRoot.activeSelf);
                Assert.Equal(0, box.numOwnedGachas);
                Assert.Equal(1000 - 200 + 2 * gacha.coins, (long)player.Currency().Single(c => (string)c["template_id"] == CurrencyType.CURRENCY_SOFT_ID)["quantity"]);
            }
        }
    }
}
