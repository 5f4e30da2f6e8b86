using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The units a player owns, read from the items the server stand-in keeps for them: the item
    /// inventory caches them, and the unit inventory follows it over the unit data.
    /// </summary>
    [Collection("BattleCore")]
    public class UnitInventoryTests
    {
        private static void Grant(ServerNetwork network, string tag, string templateId, int quantity)
        {
            network.ExecuteRequest(new CreateItemRequestVO(new List<string> { tag }, quantity, null, templateId));
        }

        [Fact]
        public void TheUnitsAndSkinsThePlayerOwnsAreReadFromTheItemInventoryAndFollowItsUpdates()
        {
            var data = new TestMatch();
            using (var server = new GameServer.Server(Path.Combine(PlayerLoop.resourcesPath, "Server"), "127.0.0.1", ServerNetwork.FreePort()))
            {
                server.Start();
                var network = ServerNetwork.LogIn(server.baseUrl, "device-1");
                Grant(network, InventoryCategory.UNITDATA.id, "unit_tank_0", 1);
                Grant(network, InventoryCategory.BUILDINGDATA.id, "unit_hq_0", 1);
                Grant(network, InventoryCategory.UNITSKIN.id, "default", 2);

                var catalog = new ProductCatalogDataProvider();
                var updated = new InventoryUpdatedSignal();
                var inventory = new InventoryService { networkService = network, productCatalogData = catalog, purchaseCompleteSignal = new PurchaseCompleteSignal(), inventoryUpdatedSignal = updated };
                inventory.PostConstruct();
                var units = new UnitInventoryService
                {
                    inventoryService = inventory, unitData = data.Get<IUnitDataProvider>(), upgradeData = new UpgradeDataProvider(),
                    lootData = data.Get<ILootDataProvider>(), productCatalogData = catalog, unitSorting = new UnitSortingDataProvider(),
                    inventoryUpdatedSignal = updated
                };
                units.Init();

                // The granted tank; a new player's own units (new-player.json) are not in this unit data.
                Assert.Equal(new[] { "TANK" }, units.sortedUnits.Select(unit => unit.unitClass));
                Assert.Equal("unit_hq_0", units.ownedBuildings["HQ"].id);
                Assert.Equal(2, units.NumberOfUnitSkinsOwned("default"));
                Assert.NotNull(units.skinDataLookup["default"].itemVO);
                // Level 0 with a skin: discovered, not yet used.
                Assert.True(units.IsUnitNewlyDiscovered("TANK"));
                Assert.False(units.IsUnitOwned("TANK"));

                inventory.AddItemToCache(new ItemVO { item_id = "granted", template_id = "unit_truck_0", tag_ids = new List<string> { InventoryCategory.UNITDATA.id }, quantity = 1 });

                Assert.Contains("TRUCK", units.ownedUnits.Keys);
            }
        }
    }
}
