using System.Linq;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The player's tank upgraded from the menu: the upgrade button's signal asks the server stand-in for the
    /// tank's next level, which is paid for and given in place of the level it replaces, and becomes the tank's level in
    /// the upgrade service, at the next start too.
    /// </summary>
    [Collection("BattleCore")]
    public class UnitUpgradeTests
    {
        [Fact]
        public void TheTankIsUpgradedToItsNextLevelForItsPrice()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                string device = StartTests.NewDevice();
                var menu = StartTests.StartToMenu(device);
                var upgrades = menu.injectionBinder.GetInstance<IEntityUpgradeService>();
                StartTests.Run(300, () => upgrades.GetCurrentUpgradeLevelForClass("TANK") != null);

                UnitUpgradedSignalParams upgraded = null;
                menu.injectionBinder.GetInstance<UnitUpgradedSignal>().AddListener(result => upgraded = result);
                menu.injectionBinder.GetInstance<UpgradeUnitButtonClickedSignal>().Dispatch(upgrades.GetCurrentUpgradeLevelForClass("TANK"));
                StartTests.Run(300, () => upgraded != null);

                Assert.True(upgraded.success);
                Assert.Equal("unit_tank_2", upgrades.GetCurrentUpgradeLevelForClass("TANK").entityId);
                Assert.Equal(900L, (long)server.store.players.Values.Single().Currency().Single(c => (string)c["template_id"] == CurrencyType.CURRENCY_SOFT_ID)["quantity"]);
                // The upgrade used up the level it replaces, so the next start reads the new level.
                StartTests.EndProgram();
                upgrades = StartTests.StartToMenu(device).injectionBinder.GetInstance<IEntityUpgradeService>();
                StartTests.Run(300, () => upgrades.GetCurrentUpgradeLevelForClass("TANK") != null);
                Assert.Equal("unit_tank_2", upgrades.GetCurrentUpgradeLevelForClass("TANK").entityId);
            }
        }
    }
}
