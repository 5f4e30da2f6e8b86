using System.Linq;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The collection from the nav bar, as a player's clicks on its unit cards (UnitCollectionButtonSelectionView)
    /// reach it: the garage shows the deck's senso on the first open, a unit's skin is recruited on its customization, which
    /// then upgrades the unit to its top level (Max level), a new player's unknown artillery (level 0) is found by its cards
    /// and recruited by its card, then moved into the deck in place of one there; the deck and the unit's level are kept on
    /// the server stand-in and read back at the next start.
    /// </summary>
    [Collection("BattleCore")]
    public class DeckCollectionTests
    {
        internal static UnitCollectionButtonSelectionView Card(string collection, string unitClass)
        {
            return Object.FindObjectsOfType<UnitCollectionButtonSelectionView>().Single(card => card.transform.parent.parent.name == collection && card.collectionButton.buttonData.entityUpgrade.classId == unitClass);
        }

        /// <summary>The collection from home's nav bar, once its 15 cards (the deck's and the inventory's) stand.</summary>
        internal static void OpenCollection()
        {
            StartTests.Run(600, () => GameObject.Find("info_bar/NavBar/Collection") != null);
            UICamera.Notify(GameObject.Find("info_bar/NavBar/Collection"), "OnClick", null);
            StartTests.Run(300, () => Object.FindObjectsOfType<UnitCollectionButtonSelectionView>().Length == 15);
        }

        [Fact]
        public void TheGarageShowsTheDecksSensoOnTheFirstOpenAndAUnitsSkinIsRecruitedOnItsCustomizationWhichThenUpgradesItToItsTopLevel()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToHome();
                // The garage's senso is coloured: its view has a renderer.
                Assert.DoesNotContain("No renderes found", ScreenTests.Exceptions(OpenCollection));
                var collection = Object.FindObjectOfType<UnitCollectionManagementView>();
                var skins = menu.injectionBinder.GetInstance<IUnitInventoryService>();

                // The collection's first open shows the deck's senso on the garage's turntable.
                StartTests.Run(100, () => BackgroundScenes.sensoGarage.currentSensoInstance != null);
                Assert.Equal("SENSO_REVENGE", BackgroundScenes.sensoGarage.currentUpgrade.classId);
                Assert.Equal("Revenge level 1", collection.currentUnitNameLabel.localizedText);

                // The artillery's customization (dispatched by hand: nothing gives a customize button its unit) opens with no
                // exception (its panel reads the unit's next level: each class serves a level 2), lists its skin, recruited by the
                // action button at the price of the card that sells it, and equipped.
                UnitCustomizationMenuView customization = null;
                Assert.DoesNotContain("Exception", ScreenTests.Exceptions(() =>
                {
                    menu.injectionBinder.GetInstance<CustomizeUnitSignal>().Dispatch(Card("Inventory", "ARTILLERY").collectionButton.buttonData.entityUpgrade);
                    StartTests.Run(100, () => (customization = Object.FindObjectOfType<UnitCustomizationMenuView>()) != null && customization.skinIds != null);
                }));
                Assert.Equal(new[] { "unit_skin_artillery" }, customization.skinIds);
                Assert.Equal(0, customization.focussedSkinIndex);
                string equipped = null;
                menu.injectionBinder.GetInstance<UnitEquippedSignal>().AddListener((skin, recruited) => equipped = skin + recruited);
                UICamera.Notify(customization.infoPanel.actionButton.gameObject, "OnClick", null);
                StartTests.Run(300, () => skins.NumberOfUnitSkinsOwned("unit_skin_artillery") == 5 && equipped != null);
                Assert.Equal(1000 - 100, menu.injectionBinder.GetInstance<IUserModel>().softBalance);
                Assert.Equal("unit_skin_artilleryTrue", equipped);

                // Its skin equipped, the action upgrades the artillery (level 0) to its top level, level 2 (level 3's unit data has
                // no upgrade), and the panel then shows Max level, its action button hidden, with no exception.
                var upgrades = menu.injectionBinder.GetInstance<IEntityUpgradeService>();
                var panel = customization.infoPanel;
                Assert.DoesNotContain("Exception", ScreenTests.Exceptions(() =>
                {
                    foreach (string level in new[] { "unit_artillery_1", "unit_artillery_2" })
                    {
                        UICamera.Notify(panel.actionButton.gameObject, "OnClick", null);
                        StartTests.Run(300, () => upgrades.GetCurrentUpgradeLevelForClass("ARTILLERY").entityId == level);
                        PlayerLoop.Run(30);
                    }
                }));
                Assert.Equal(1000 - 100 - 100 - 100, menu.injectionBinder.GetInstance<IUserModel>().softBalance);
                Assert.Equal("Max level", panel.noUpgradeAvailableLabel.localizedText);
                Assert.True(panel.noUpgradeAvailableLabel.gameObject.activeInHierarchy);
                Assert.False(panel.actionButton.presentableView.isVisible);
            }
        }

        [Fact]
        public void AnUnknownUnitsCardShowsItsLockedDetailsItsBoughtCardsMakeItFoundAndItsTapRecruitsItIntoTheDeckKeptAtTheNextStart()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                string device = StartTests.NewDevice();
                var menu = StartTests.StartToHome(device);
                var units = menu.injectionBinder.GetInstance<IUnitInventoryService>();
                OpenCollection();
                var collection = Object.FindObjectOfType<UnitCollectionManagementView>();

                // A new player's artillery (level 0, no cards) is unknown: its card opens the locked details, with the tier
                // that unlocks it, and shows no info or use-in-deck button.
                var artillery = Card("Inventory", "ARTILLERY");
                UICamera.Notify(artillery.gameObject, "OnClick", null);
                PlayerLoop.Run(30);
                var info = collection.infoUpgradeWindow.GetComponentInChildren<UnitMoreInfoView>();
                Assert.True(info.lockInfoGo.activeInHierarchy);
                Assert.Equal("Veteran", info.lockInfoTier.localizedText);
                Assert.False(artillery.infoButton.gameObject.activeInHierarchy || artillery.useInDeckButton.gameObject.activeInHierarchy);
                UICamera.Notify(info.cancelInputDetectable.gameObject, "OnClick", null);

                // Its cards, bought in the shop, make it found.
                UICamera.Notify(GameObject.Find("info_bar/NavBar/Shop"), "OnClick", null);
                StartTests.Run(300, () => Object.FindObjectsOfType<ShopItemButtonView>().Length == 6);
                UICamera.Notify(ShopTests.Buy("card_artillery_1").cancelInputDetectable.gameObject, "OnClick", null);
                StartTests.Run(300, () => units.IsUnitNewlyDiscovered("ARTILLERY"));

                // Its card's tap recruits it at upgrade.json's price (100), to level 1; use-in-deck, then a deck card, swaps it in.
                UICamera.Notify(GameObject.Find("info_bar/NavBar/Collection"), "OnClick", null);
                PlayerLoop.Run(30);
                UICamera.Notify(Card("Inventory", "ARTILLERY").gameObject, "OnClick", null);
                StartTests.Run(300, () => collection.currentUnitNameLabel.localizedText == "Artillery level 1");
                Assert.True(units.IsUnitOwned("ARTILLERY"));
                Assert.Equal(1000 - 100 - 100, menu.injectionBinder.GetInstance<IUserModel>().softBalance);
                artillery = Card("Inventory", "ARTILLERY");
                Assert.True(artillery.useInDeckButton.gameObject.activeInHierarchy && artillery.infoButton.gameObject.activeInHierarchy);
                UICamera.Notify(artillery.useInDeckButton.gameObject, "OnClick", null);
                UICamera.Notify(Card("Deck", "TANK").gameObject, "OnClick", null);
                var deck = menu.injectionBinder.GetInstance<IDeckCollectionService>();
                Assert.Equal(new[] { "SNIPER", "GRUNT", "MORTAR", "JET", "HEAVY", "BOMBER", "ARTILLERY" }, deck.currentDeck.unitClasses);
                PlayerLoop.Run(60);

                StartTests.EndProgram();
                menu = StartTests.StartToMenu(device);
                StartTests.Run(300, () => menu.injectionBinder.GetInstance<IDeckCollectionService>().currentDeck != null);
                Assert.Equal(new[] { "SNIPER", "GRUNT", "MORTAR", "JET", "HEAVY", "BOMBER", "ARTILLERY" }, menu.injectionBinder.GetInstance<IDeckCollectionService>().currentDeck.unitClasses);
            }
        }
    }
}
