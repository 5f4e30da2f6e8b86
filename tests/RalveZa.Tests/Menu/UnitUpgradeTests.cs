using System.Linq;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The player's grunt upgraded from its info window in the collection: the window's upgrade button asks the server
    /// stand-in for the grunt's next level, which is paid for and given in place of the level it replaces, and becomes
    /// the grunt's level in the upgrade service, at the next start too.
    /// </summary>
    [Collection("BattleCore")]
    public class UnitUpgradeTests
    {
        [Fact]
        public void TheGruntIsUpgradedToItsNextLevelFromItsInfoWindowForItsPrice()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                string device = StartTests.NewDevice();
                var menu = StartTests.StartToHome(device);
                var upgrades = menu.injectionBinder.GetInstance<IEntityUpgradeService>();
                DeckCollectionTests.OpenCollection();
                var grunt = DeckCollectionTests.Card("Deck", "GRUNT");
                UICamera.Notify(grunt.gameObject, "OnClick", null);
                // The window's description is the catalog's, served for each unit.
                Assert.DoesNotContain("key cannot be null", ScreenTests.Exceptions(() =>
                {
                    UICamera.Notify(grunt.infoButton.gameObject, "OnClick", null);
                    PlayerLoop.Run(30);
                }));

                UnitUpgradedSignalParams upgraded = null;
                menu.injectionBinder.GetInstance<UnitUpgradedSignal>().AddListener(result => upgraded = result);
                UICamera.Notify(Object.FindObjectOfType<UnitMoreInfoView>().upgradeButton.gameObject, "OnClick", null);
                StartTests.Run(300, () => upgraded != null);

                Assert.True(upgraded.success);
                Assert.Equal("unit_grunt_2", upgrades.GetCurrentUpgradeLevelForClass("GRUNT").entityId);
                Assert.Equal(900L, (long)server.store.players.Values.Single().Currency().Single(c => (string)c["template_id"] == CurrencyType.CURRENCY_SOFT_ID)["quantity"]);
                // The upgrade used up the level it replaces, so the next start reads the new level.
                StartTests.EndProgram();
                upgrades = StartTests.StartToMenu(device).injectionBinder.GetInstance<IEntityUpgradeService>();
                StartTests.Run(300, () => upgrades.GetCurrentUpgradeLevelForClass("GRUNT") != null);
                Assert.Equal("unit_grunt_2", upgrades.GetCurrentUpgradeLevelForClass("GRUNT").entityId);
            }
        }
    }
}
