using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using strange.extensions.promise.impl;
using UnityEngine;
using UnityEngine.Networking;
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
        /// <summary>
        /// Sends each request to the server stand-in and answers it at once, with the post data
        /// NetworkService sends, to the method's path.
        /// </summary>
        private class ServerNetwork : INetworkService
        {
            private readonly HttpClient http = new HttpClient();
            private readonly string baseUrl;
            public string sessionToken;

            public ServerNetwork(string baseUrl) { this.baseUrl = baseUrl; }

            public void ExecuteRequest<TResponse>(NetworkRequestVO<TResponse> requestVO) where TResponse : NetworkResponseVO, new()
            {
                var form = new FormUrlEncodedContent(NetworkUtil.CreatePostData(requestVO, sessionToken));
                TResponse response = NetworkUtil.ParseResponse(http.PostAsync(baseUrl + requestVO.method, form).Result.Content.ReadAsStringAsync().Result, requestVO);
                (response.IsFail() ? requestVO.onFailure : requestVO.onSuccess)?.Invoke(response);
            }

            public void ExecuteRequestOnRepeat<TResponse>(NetworkRequestVO<TResponse> requestVO, float frequency, bool immediate) where TResponse : NetworkResponseVO, new() { ExecuteRequest(requestVO); }

            public void SendInstantNetworkRequest<TResponse>(NetworkRequestVO<TResponse> requestVO) where TResponse : NetworkResponseVO, new() { ExecuteRequest(requestVO); }

            public Promise<DownloadHandler> Download(string url) { throw new NotSupportedException(); }

            public NetworkConnectionController connectionController { get { return null; } }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void Grant(ServerNetwork network, string tag, string templateId, int quantity)
        {
            network.ExecuteRequest(new CreateItemRequestVO(new List<string> { tag }, quantity, null, templateId));
        }

        [Fact]
        public void TheUnitsAndSkinsThePlayerOwnsAreReadFromTheItemInventoryAndFollowItsUpdates()
        {
            var data = new TestMatch();
            using (var server = new GameServer.Server(Path.Combine(PlayerLoop.resourcesPath, "Server"), "127.0.0.1", FreePort()))
            {
                server.Start();
                var network = new ServerNetwork(server.baseUrl);
                var login = new LoginRequestVO(TurboLoginType.DEVICE.id, "device-1") { cmds = new List<string> { "allow-account-autocreate" } };
                login.onSuccess = response => network.sessionToken = response.session_token;
                network.ExecuteRequest(login);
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

                Assert.Equal(new[] { "TANK" }, units.sortedUnits.Select(unit => unit.unitClass));
                Assert.Equal("unit_hq_0", units.ownedBuildings["HQ"].id);
                Assert.Equal(2, units.NumberOfUnitSkinsOwned("default"));
                Assert.NotNull(units.skinDataLookup["default"].itemVO);
                // Level 0 with a skin: discovered, not yet used.
                Assert.True(units.IsUnitNewlyDiscovered("TANK"));
                Assert.False(units.IsUnitOwned("TANK"));

                inventory.AddItemToCache(new ItemVO { item_id = "granted", template_id = "unit_grunt_0", tag_ids = new List<string> { InventoryCategory.UNITDATA.id }, quantity = 1 });

                Assert.Contains("GRUNT", units.ownedUnits.Keys);
            }
        }
    }
}
