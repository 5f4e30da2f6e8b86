using RalveZa.TriggerSystem;
using strange.extensions.injector.api;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The tutorial a new player is given: the served FTUE mission (the campaign service's next FTUE mission), made
    /// as the tutorial's intro starts it and played in the match scene, whose scripts run at the player's turn.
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

            // What the global triggers' load does once the menu's navigation stands (LoadUISceneCommand).
            menu.GetInstance<ITriggerService>().Init();
            // What the tutorial intro's start button does (FtueIntroMediator).
            menu.GetInstance<IMatchService>().CreateMissionMatch(mission, false);
            MatchSceneTests.Run(300, () => currentMatchService.currentMatch != null);
            menu.GetInstance<LoadSceneSignal>().Dispatch(GameScene.MATCH);
            MatchSceneTests.Run(300, () => MatchSceneRoot.instance != null && !currentMatchService.matchSceneIsLoading);

            ICrossContextInjectionBinder scene = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder;
            IStateMachine<BattleFlowBlackboard> flow = scene.GetInstance<IStateMachine<BattleFlowBlackboard>>();
            // Once the HUD stands: the tutorial's decks are the mission's.
            flow.ChangeState<BattleFlowPlayerSetupState>();
            Assert.IsType<BattleFlowInitSceneState>(flow.currentState);
            MatchModel match = currentMatchService.currentMatch;
            scene.GetInstance<InitMatchSceneSignal>().Dispatch(match);
            flow.ChangeState<BattleFlowInitMatchState>();
            // Once the units' views and the HUD stand, the turn starts; as it waits (WaitForStartNewTurnCommand, once the
            // loading screen is hidden) the scripts hear the player's turn state entered.
            scene.GetInstance<BattleFlowPlayerTurnStateEnteredSignal>().Dispatch();
            return scene;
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
                MatchModel match = menu.GetInstance<ICurrentMatchService>().currentMatch;
                PlayerStateModel player = match.state.playerStates[0];
                UnitModel grunt = match.map.grid.GetTileAt(1, 1).unit;

                MatchSceneTests.Run(30, () => spotlight != null);
                Assert.Equal(20, player.funds);
                Assert.Equal(new Point2(2, 1), spotlight.tile.position);
                Assert.Equal(1, grunt.currentTile.position.x);

                // The spotlight overlay's end of its move, which the script waits for.
                spotlight.onComplete();
                // Once the turn's start is over (its script's StartPlayerController), the player's controller takes
                // the turn's commands (as it does when it starts, which needs the menu's navigation).
                scene.GetInstance<IPlayerCommandService>().SetCommandContainer(match.turnActions);
                MatchSceneTests.Run(120, () => grunt.currentTile.position.x == 2);
                Assert.Same(grunt, match.map.grid.GetTileAt(2, 1).unit);
                Assert.Null(match.map.grid.GetTileAt(1, 1).unit);
            }
        }
    }
}
