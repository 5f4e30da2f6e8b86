using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The player's tank upgraded from the menu: the upgrade button's signal asks the server stand-in for the
    /// tank's next level, which is paid for and given, and becomes the tank's level in the upgrade service.
    /// </summary>
    [Collection("BattleCore")]
    public class UnitUpgradeTests
    {
        [Fact]
        public void TheTankIsUpgradedToItsNextLevelForItsPrice()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToMenu();
                var upgrades = menu.injectionBinder.GetInstance<IEntityUpgradeService>();
                var tank = new CreateItemRequestVO(new List<string> { InventoryCategory.ENTITY_UPGRADE.id }, 1, null, "unit_tank_0");
                tank.onSuccess = response => menu.injectionBinder.GetInstance<IInventoryService>().AddItemsToCache(response.items);
                menu.injectionBinder.GetInstance<INetworkService>().ExecuteRequest(tank);
                StartTests.Run(300, () => upgrades.GetCurrentUpgradeLevelForClass("TANK") != null);

                UnitUpgradedSignalParams upgraded = null;
                menu.injectionBinder.GetInstance<UnitUpgradedSignal>().AddListener(result => upgraded = result);
                menu.injectionBinder.GetInstance<UpgradeUnitButtonClickedSignal>().Dispatch(upgrades.GetCurrentUpgradeLevelForClass("TANK"));
                StartTests.Run(300, () => upgraded != null);

                Assert.True(upgraded.success);
                Assert.Equal("unit_tank_1", upgrades.GetCurrentUpgradeLevelForClass("TANK").entityId);
                Assert.Equal(900L, (long)server.store.players.Values.Single().Currency().Single(c => (string)c["template_id"] == CurrencyType.CURRENCY_SOFT_ID)["quantity"]);
            }
        }
    }
}
