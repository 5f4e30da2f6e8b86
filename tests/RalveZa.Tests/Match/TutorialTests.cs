using strange.extensions.injector.api;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace RalveZa.Tests
{
    /// <summary>
    /// The tutorial a new player is given: the served FTUE mission (the campaign service's next FTUE mission), made
    /// by the start button of the tutorial's intro and played in the match scene, whose scripts run at the player's
    /// turn, on the battle flow's own turn start (the universal match script presents the HUD, plays the turn
    /// transition and starts the player's controller).
    /// </summary>
    [Collection("BattleCore")]
    public class TutorialTests
    {
        /// <summary>A new player's tutorial match, loaded behind the loading screen (a tap) to its first turn.</summary>
        private static MatchModel StartTutorialMatch(ICrossContextInjectionBinder menu)
        {
            Assert.False(menu.GetInstance<IInventoryService>().isFtueComplete);
            string mission = menu.GetInstance<ICampaignService>().NextFtueMissionId();
            Assert.Equal("ftue_1", mission);

            // The start shows a new player home, from which the served global script leads to the tutorial's intro,
            // whose start button makes the tutorial's match.
            INavigationService navigation = menu.GetInstance<INavigationService>();
            StartTests.Run(400, () => navigation.IsViewOnTop(ViewId.FTUE_INTRO));
            UICamera.Notify(UnityEngine.Object.FindObjectOfType<FtueIntroView>().startButton.gameObject, "OnClick", null);

            return CpuMatchTests.LoadToFirstTurn(menu);
        }

        [Fact]
        public void TheTutorialsBoardScriptSetsTheFundsSpotlightsATileAndMovesAUnitThroughTheValueProviders()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToMenu().injectionBinder;
                SpotlightMoveToTileParams spotlight = null;
                menu.GetInstance<SpotlightOverlayOnTileSignal>().AddListener(tile => spotlight = tile);
                MatchModel match = StartTutorialMatch(menu);
                PlayerStateModel player = match.state.playerStates[0];
                UnitModel grunt = match.map.grid.GetTileAt(1, 1).unit;

                // The spotlight, whose overlay ends its move, then the turn's funds and the move.
                StartTests.Run(30, () => spotlight != null);
                Assert.Equal(new Point2(2, 1), spotlight.tile.position);
                StartTests.Run(120, () => grunt.currentTile.position.x == 2);
                Assert.Equal(20, player.funds);
                Assert.Same(grunt, match.map.grid.GetTileAt(2, 1).unit);
                Assert.Null(match.map.grid.GetTileAt(1, 1).unit);
            }
        }

        [Fact]
        public void ASpotlightSentToTheEndTurnButtonWhileItMovesToATileEndsOnTheButton()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToMenu().injectionBinder;
                SpotlightMoveToTileParams spotlight = null;
                menu.GetInstance<SpotlightOverlayOnTileSignal>().AddListener(tile => spotlight = tile);
                MatchModel match = StartTutorialMatch(menu);
                // The board script's spotlight on its tile, and the HUD's end turn button, registered by its trigger id.
                StartTests.Run(100, () => spotlight != null && menu.GetInstance<ITriggerIDService>().DoesIDExist("button_end_turn"));
                GameObject endTurn = menu.GetInstance<ITriggerIDService>().GetWidgetByID("button_end_turn");

                // A script's spotlight moves to another tile and, before it gets there, to the button.
                bool onButton = false;
                menu.GetInstance<SpotlightOverlayOnTileSignal>().Dispatch(new SpotlightMoveToTileParams(match.map.grid.GetTileAt(5, 5), false));
                StartTests.Run(2, () => false);
                menu.GetInstance<SpotlightOverlayOnMarkerSignal>().Dispatch(new SpotlightMoveToMarkerParams { markerId = "button_end_turn", onComplete = () => onButton = true });
                StartTests.Run(300, () => onButton);
                StartTests.Run(10, () => false);

                // The overlay stands where the spotlight's camera (the ui scene's) shows the button that the HUD's shows.
                Vector3 seen = endTurn.GetComponentInParent<UIRoot>().GetComponentInChildren<Camera>().WorldToViewportPoint(endTurn.transform.position);
                Vector3 button = Object.FindObjectOfType<UISceneRoot>().uiCamera.GetComponent<Camera>().ViewportToWorldPoint(seen);
                Vector3 overlay = Object.FindObjectOfType<SpotlightOverlayView>().presentable.transform.position;
                Assert.Equal(new Vector2(button.x, button.y), new Vector2(overlay.x, overlay.y));
            }
        }

        [Fact]
        public void ANewPlayersTutorialPointsAtTheEndTurnButtonWhoseClickGrantsItsKeycardAfterWhichTheNextStartShowsHome()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                string device = StartTests.NewDevice();
                ICrossContextInjectionBinder menu = StartTests.StartToMenu(device).injectionBinder;
                MatchModel match = StartTutorialMatch(menu);
                // The match HUD's end turn button, registered by its trigger id as the HUD stands.
                StartTests.Run(100, () => menu.GetInstance<ITriggerIDService>().DoesIDExist("button_end_turn"));
                GameObject endTurn = menu.GetInstance<ITriggerIDService>().GetWidgetByID("button_end_turn");

                StartTests.Run(30, () => endTurn.transform.Find("TutorialPointer/TutorialMessage") != null);
                Assert.Equal("End your turn here", endTurn.transform.Find("TutorialPointer/TutorialMessage").GetComponent<UILabel>().text);

                // The button's click, through the input service.
                UICamera.Notify(endTurn, "OnClick", null);
                IInventoryService inventory = menu.GetInstance<IInventoryService>();
                StartTests.Run(300, () => match.state.winnerId != null && CpuMatchTests.FlowState() is BattleFlowGameOverState);
                Assert.IsType<BattleFlowGameOverState>(CpuMatchTests.FlowState());
                Assert.True(inventory.isFtueComplete);
                Assert.Null(endTurn.transform.Find("TutorialPointer"));
                Assert.Equal(menu.GetInstance<IUserModel>().id, match.state.winnerId);

                // Back from the results, home: the served global script opens the user name screen, which refuses an
                // empty name, then saves the player's and returns to home.
                MatchResultsScreenView results = Object.FindObjectOfType<MatchResultsScreenView>();
                StartTests.Run(3000, () => results.buttonContainer.activeInHierarchy);
                UICamera.Notify(results.backButton.gameObject, "OnClick", null);
                INavigationService navigation = menu.GetInstance<INavigationService>();
                StartTests.Run(3000, () => navigation.IsViewOnTop(ViewId.CREATE_USER_NAME));
                CreateUserNameView name = Object.FindObjectOfType<CreateUserNameView>();
                foreach (string given in new[] { " ", "Ralve" })
                {
                    name.nameInput.value = given;
                    name.nameInput.Submit();
                    StartTests.Run(100, () => name.nameInputDoneButton.isEnabled);
                    Assert.Equal(given != " ", name.nameInputDoneButton.isEnabled);
                }
                UICamera.Notify(name.nameInputDoneButton.gameObject, "OnClick", null);
                StartTests.Run(100, () => false);
                UICamera.Notify(name.pictureSelectDoneButton.gameObject, "OnClick", null);
                StartTests.Run(300, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                Assert.True(navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                Assert.Equal("Ralve", menu.GetInstance<IUserModel>().username);
                Assert.True(inventory.KeycardExists("tutorials_complete"));

                // The next start: the keycards stand, so no tutorial is loaded, and home shows, with the name.
                StartTests.EndProgram();
                ICrossContextInjectionBinder next = StartTests.StartToMenu(device).injectionBinder;
                Assert.True(next.GetInstance<IInventoryService>().isFtueComplete);
                Assert.Equal("Ralve", next.GetInstance<IUserModel>().username);
                // Home stays: the global script stops for a user who holds the keycard.
                StartTests.Run(400, () => false);
                Assert.True(next.GetInstance<INavigationService>().IsViewOnTop(ViewId.HEADQUARTERS));
            }
        }
    }
}
