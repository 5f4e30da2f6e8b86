using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// A gacha pack of the shop bought from the menu and opened as its reveal opens it (GachaRequestVO): it gives what
    /// the gacha data draws for it, its coins to the balance and its cards among the unit data's skins.
    /// </summary>
    [Collection("BattleCore")]
    public class GachaTests
    {
        [Fact]
        public void ABoughtPackIsOpenedForTheCoinsAndCardsItsGachaDataDraws()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToMenu();
                var user = menu.injectionBinder.GetInstance<IUserModel>();
                List<ItemVO> bought = null;
                menu.injectionBinder.GetInstance<PurchaseCompleteSignal>().AddListener((items, success) => bought = items);
                menu.injectionBinder.GetInstance<PurchaseSignal>().Dispatch(ShopTests.ShopEntries(menu, new ShopTests.Rewards())["gacha_basic"]);
                StartTests.Run(300, () => bought != null);
                ItemVO pack = bought.Single(item => item.tag_ids.Contains(InventoryCategory.GACHA.id));

                GachaResponseVO opened = null;
                var request = new GachaRequestVO(pack.item_id) { onSuccess = response => opened = response };
                menu.injectionBinder.GetInstance<INetworkService>().ExecuteRequest(request);
                StartTests.Run(300, () => opened != null);

                GachaInfoVO gacha = menu.injectionBinder.GetInstance<IGachaInfoDataProvider>().gachaData.Single(g => g.id == "gacha_basic");
                Assert.Equal(gacha.coins, opened.inventory_items.Single(item => item.template_id == CurrencyType.CURRENCY_SOFT_ID).quantity);
                Assert.Equal(1000 - 100 + gacha.coins, opened.currency_balance.Single(c => c.template_id == CurrencyType.CURRENCY_SOFT_ID).quantity);
                List<ItemVO> cards = opened.inventory_items.Where(item => item.tag_ids.Contains(InventoryCategory.UNITSKIN.id)).ToList();
                Assert.Equal(gacha.cards, cards.Count);
                Assert.All(cards, card => Assert.Contains(card.template_id, menu.injectionBinder.GetInstance<IUnitDataProvider>().skinVisualLookup.Keys));
                Assert.Empty(server.store.players.Values.Single().Tagged(new[] { InventoryCategory.GACHA.id }));
            }
        }
    }
}
