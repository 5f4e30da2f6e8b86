using System;
using System.Linq;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// A practice match against the CPU, made from the menu as its battle button makes it, in the match scene the
    /// program loads for it: the scene's context starts the battle flow, whose states set the players up and
    /// initialise the match. Where a state waits on what the blank art lacks (the match HUD's view, the map
    /// prefab's grid, the units' views), the test takes the transition the state would take next.
    /// </summary>
    [Collection("BattleCore")]
    public class MatchSceneTests
    {
        internal static void Run(int frames, Func<bool> until)
        {
            for (int run = 0; run < frames && !until(); run++) PlayerLoop.Run(1);
            Assert.True(until());
        }

        [Fact]
        public void APracticeMatchMadeFromTheMenuStartsTheBattleFlowWhichSetsThePlayersUpAndInitialisesTheMatch()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToMenu().injectionBinder;
                ICurrentMatchService currentMatchService = menu.GetInstance<ICurrentMatchService>();
                string user = menu.GetInstance<IUserModel>().id;

                menu.GetInstance<CreateMatchSignal>().Dispatch(new CreateMatchSignalParam(menu.GetInstance<IMissionDataProvider>()["practice_1"], null, true));
                Run(300, () => currentMatchService.currentMatch != null);
                Run(300, () => MatchSceneRoot.instance != null && !currentMatchService.matchSceneIsLoading);

                ICrossContextInjectionBinder scene = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder;
                IStateMachine<BattleFlowBlackboard> flow = scene.GetInstance<IStateMachine<BattleFlowBlackboard>>();
                Assert.IsType<BattleFlowInitializingState>(flow.currentState);
                BattleFlowBlackboard data = ((State<BattleFlowBlackboard>)flow.currentState).data;

                // Once the HUD stands: the CPU match's loadout, the player's units and the AI profile's.
                flow.ChangeState<BattleFlowPlayerSetupState>();
                Assert.IsType<BattleFlowInitSceneState>(flow.currentState);
                MatchModel match = data.currentMatch;
                Assert.Same(currentMatchService.currentMatch, match);
                Assert.False(match.players[1].IsRealPlayer);
                Assert.Equal("unit_hq_0", match.settings.playerMatchSettings[user].unitClassIdToUnitDataRefs["HQ"]);
                Assert.Equal(new[] { "GRUNT", "TANK", "ARTILLERY" }, match.settings.playerMatchSettings["spark_default"].unitDeck.unitClasses);

                // Once the map's grid stands: the scene's match services, then the match's state.
                bool sceneReady = false;
                scene.GetInstance<InitMatchSceneCompleteSignal>().AddOnce(ready => sceneReady = ready == match);
                scene.GetInstance<InitMatchSceneSignal>().Dispatch(match);
                Assert.True(sceneReady);
                flow.ChangeState<BattleFlowInitMatchState>();

                Assert.Equal(8 * 6, match.map.grid.Count());
                Assert.Equal(user, scene.GetInstance<IMatchPlayers>().localPlayer.id);
                Assert.Equal(user, match.state.currentPlayerState.id);
                foreach (PlayerStateModel player in match.state.playerStates)
                {
                    Assert.Equal("HQ", player.Hq.associatedUnitBuilding.unitClass);
                    Assert.Equal("GRUNT", player.units.Single().unitClass);
                }
                Assert.Equal(new Point2(1, 1), match.state.playerStates[user].units[0].currentTile.position);
            }
        }
    }
}
