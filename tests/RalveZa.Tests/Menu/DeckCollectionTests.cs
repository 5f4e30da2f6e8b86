using System.Collections.Generic;
using System.IO;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The player's decks as the deck collection service keeps them in an inventory item on the server stand-in.
    /// </summary>
    [Collection("PlayerLoop")]
    public class DeckCollectionTests
    {
        private static DeckCollectionService Decks(MenuScene menu, ServerNetwork network)
        {
            ((InventoryService)menu.Get<IInventoryService>()).networkService = network;
            var decks = (DeckCollectionService)menu.Get<IDeckCollectionService>();
            decks.networkService = network;
            decks.Init();
            return decks;
        }

        [Fact]
        public void ANewPlayersDecksAreMadeAndASwapInOneDeckIsSavedAndReadBackAtTheNextLogin()
        {
            GameProperties.Load();
            using (var server = new GameServer.Server(Path.Combine(UnityEngine.PlayerLoop.resourcesPath, "Server"), "127.0.0.1", ServerNetwork.FreePort()))
            {
                server.Start();
                var laser = new EntityUpgrade(new SuperPowerComponentVO { type = "superpower-laser", visual_ids = new Dictionary<string, string>() });
                var inspire = new EntityUpgrade(new SuperPowerComponentVO { type = "superpower-inspire", visual_ids = new Dictionary<string, string>() });
                using (var menu = new MenuScene())
                {
                    var decks = Decks(menu, ServerNetwork.LogIn(server.baseUrl, "device-deck"));
                    Assert.Equal(GameProperties.unitsMaxDeckSlots, decks.deckCollection.unitDecks.Count);
                    decks.UnequipUnit(laser);
                    decks.EquipUnit(inspire);
                    decks.SelectNextDeck();
                }
                using (var menu = new MenuScene())
                {
                    var decks = Decks(menu, ServerNetwork.LogIn(server.baseUrl, "device-deck"));
                    Assert.Equal(1, decks.deckCollection.selectedDeckCollectionIndex);
                    Assert.Equal(new[] { "superpower-bomb", "superpower-inspire" }, decks.deckCollection.unitDecks[0].supers);
                    Assert.Contains("superpower-laser", decks.currentDeck.supers);
                }
            }
        }
    }
}
