using System.Linq;
using strange.extensions.injector.api;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The served missions as a new player meets them from the menu: what it owns from the start fights its first
    /// campaign mission, and the battle creation screen's services offer the CPU and its practice mission.
    /// </summary>
    [Collection("BattleCore")]
    public class MissionMatchTests
    {
        [Fact]
        public void ANewPlayersFirstMissionIsSetUpWithItsOwnHqAndUnitsAndTheMissionsTags()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToMenu().injectionBinder;
                ICurrentMatchService currentMatchService = menu.GetInstance<ICurrentMatchService>();
                string user = menu.GetInstance<IUserModel>().id;

                menu.GetInstance<CreateMatchSignal>().Dispatch(new CreateMatchSignalParam(menu.GetInstance<IMissionDataProvider>()["mission_1"], null, true));
                MatchSceneTests.Run(300, () => currentMatchService.currentMatch != null);
                MatchModel match = currentMatchService.currentMatch;
                Assert.True(match.vo.metadata.ContainsKey(MissionVO.TAG_ID_NO_DECK));
                Assert.True(match.vo.metadata.ContainsKey(MissionVO.TAG_ID_MATCH_CAMPAIGN));

                // The battle flow as MatchSceneTests takes it: the scene, the CPU match's players (no loadout), the map, the state.
                MatchSceneTests.Run(300, () => MatchSceneRoot.instance != null && !currentMatchService.matchSceneIsLoading);
                ICrossContextInjectionBinder scene = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder;
                IStateMachine<BattleFlowBlackboard> flow = scene.GetInstance<IStateMachine<BattleFlowBlackboard>>();
                flow.ChangeState<BattleFlowPlayerSetupState>();
                match = currentMatchService.currentMatch;
                Assert.Null(match.settings.playerMatchSettings[user].unitDeck);
                Assert.Equal("unit_senso_revenge_0", match.settings.playerMatchSettings[user].unitClassIdToUnitDataRefs["SENSO_REVENGE"]);
                scene.GetInstance<InitMatchSceneSignal>().Dispatch(match);
                flow.ChangeState<BattleFlowInitMatchState>();

                PlayerStateModel player = match.state.playerStates[user];
                Assert.Equal("unit_hq_0", player.Hq.associatedUnitBuilding.id);
                Assert.Equal(new[] { "unit_grunt_0", "unit_tank_0" }, player.units.Select(unit => unit.id).OrderBy(id => id));
            }
        }
    }
}
