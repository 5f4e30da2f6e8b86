using System;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The tutorial a new player is given: the served FTUE mission (the campaign service's next FTUE mission), made
    /// by the start button of the tutorial's intro and played in the match scene, whose scripts run at the player's
    /// turn.
    /// Where a state of the battle flow waits on what the blank art lacks, the test takes the transition it would
    /// take next (as MatchSceneTests does).
    /// </summary>
    [Collection("BattleCore")]
    public class TutorialTests
    {
        /// <summary>A new player's tutorial match, initialised in the match scene with its scripts loaded.</summary>
        private static ICrossContextInjectionBinder StartTutorialMatch(ICrossContextInjectionBinder menu)
        {
            ICurrentMatchService currentMatchService = menu.GetInstance<ICurrentMatchService>();
            Assert.False(menu.GetInstance<IInventoryService>().isFtueComplete);
            string mission = menu.GetInstance<ICampaignService>().NextFtueMissionId();
            Assert.Equal("ftue_1", mission);

            // The start shows a new player home, from which the served global script leads to the tutorial's intro,
            // whose start button makes the tutorial's match.
            INavigationService navigation = menu.GetInstance<INavigationService>();
            MatchSceneTests.Run(400, () => navigation.IsViewOnTop(ViewId.FTUE_INTRO));
            UICamera.Notify(UnityEngine.Object.FindObjectOfType<FtueIntroView>().startButton.gameObject, "OnClick", null);
            MatchSceneTests.Run(300, () => currentMatchService.currentMatch != null);
            MatchSceneTests.Run(300, () => MatchSceneRoot.instance != null && !currentMatchService.matchSceneIsLoading);

            ICrossContextInjectionBinder scene = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder;
            IStateMachine<BattleFlowBlackboard> flow = scene.GetInstance<IStateMachine<BattleFlowBlackboard>>();
            // Once the HUD stands: the tutorial's decks are the mission's.
            flow.ChangeState<BattleFlowPlayerSetupState>();
            Assert.IsType<BattleFlowInitSceneState>(flow.currentState);
            MatchModel match = currentMatchService.currentMatch;
            scene.GetInstance<InitMatchSceneSignal>().Dispatch(match);
            flow.ChangeState<BattleFlowInitMatchState>();
            return scene;
        }

        /// <summary>
        /// Once the units' views stand, the turn starts; as it waits (WaitForStartNewTurnCommand) the scripts hear the
        /// player's turn state entered. Once the turn's script has played the HUD's turn transition (which the blank
        /// HUD does not end) and started the player's controller, the controller takes the turn's commands.
        /// </summary>
        private static void StartTurn(ICrossContextInjectionBinder scene)
        {
            scene.GetInstance<IStateMachine<BattleFlowBlackboard>>().ChangeState<BattleFlowStartNewTurnState>();
            scene.GetInstance<IPlayerCommandService>().SetCommandContainer(scene.GetInstance<ICurrentMatchService>().currentMatch.turnActions);
        }

        [Fact]
        public void TheTutorialsBoardScriptSetsTheFundsSpotlightsATileAndMovesAUnitThroughTheValueProviders()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToMenu().injectionBinder;
                SpotlightMoveToTileParams spotlight = null;
                menu.GetInstance<SpotlightOverlayOnTileSignal>().AddListener(tile => spotlight = tile);
                ICrossContextInjectionBinder scene = StartTutorialMatch(menu);
                StartTurn(scene);
                MatchModel match = menu.GetInstance<ICurrentMatchService>().currentMatch;
                PlayerStateModel player = match.state.playerStates[0];
                UnitModel grunt = match.map.grid.GetTileAt(1, 1).unit;

                MatchSceneTests.Run(30, () => spotlight != null);
                Assert.Equal(20, player.funds);
                Assert.Equal(new Point2(2, 1), spotlight.tile.position);
                Assert.Equal(1, grunt.currentTile.position.x);

                // The spotlight overlay's end of its move, which the script waits for.
                spotlight.onComplete();
                MatchSceneTests.Run(120, () => grunt.currentTile.position.x == 2);
                Assert.Same(grunt, match.map.grid.GetTileAt(2, 1).unit);
                Assert.Null(match.map.grid.GetTileAt(1, 1).unit);
            }
        }

        [Fact]
        public void ANewPlayersTutorialPointsAtTheEndTurnButtonWhoseClickGrantsItsKeycardAfterWhichTheNextStartShowsHome()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                string device = StartTests.NewDevice();
                ICrossContextInjectionBinder menu = StartTests.StartToMenu(device).injectionBinder;
                ICrossContextInjectionBinder scene = StartTutorialMatch(menu);
                MatchModel match = menu.GetInstance<ICurrentMatchService>().currentMatch;
                // The match HUD's end turn button, registered by its trigger id as the HUD stands.
                MatchSceneTests.Run(100, () => menu.GetInstance<ITriggerIDService>().DoesIDExist("button_end_turn"));
                GameObject endTurn = menu.GetInstance<ITriggerIDService>().GetWidgetByID("button_end_turn");
                StartTurn(scene);

                MatchSceneTests.Run(30, () => endTurn.transform.Find("TutorialPointer/TutorialMessage") != null);
                Assert.Equal("End your turn here", endTurn.transform.Find("TutorialPointer/TutorialMessage").GetComponent<UILabel>().text);

                // The button's click, through the input service.
                UICamera.Notify(endTurn, "OnClick", null);
                IInventoryService inventory = menu.GetInstance<IInventoryService>();
                MatchSceneTests.Run(300, () => match.state.winnerId != null);
                Assert.True(inventory.isFtueComplete);
                Assert.Null(endTurn.transform.Find("TutorialPointer"));
                Assert.Equal(menu.GetInstance<IUserModel>().id, match.state.winnerId);

                // The next start: the keycard stands, so no tutorial is loaded, and home shows.
                StartTests.EndProgram();
                ICrossContextInjectionBinder next = StartTests.StartToMenu(device).injectionBinder;
                Assert.True(next.GetInstance<IInventoryService>().isFtueComplete);
                // Home stays: the global script stops for a user who holds the keycard.
                StartTests.Run(400, () => false);
                Assert.True(next.GetInstance<INavigationService>().IsViewOnTop(ViewId.HEADQUARTERS));
            }
        }
    }
}
