using Newtonsoft.Json;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The signals that BattleContext binds to its commands, run through the StrangeIoC stand-in.
    /// </summary>
    [Collection("BattleCore")]
    public class BattleSignalCommandTests
    {
        private readonly TestMatch m = new TestMatch();

        [Fact]
        public void UpdateAllUnitRangesSignalRunsItsCommandOnTheDispatchedPlayer()
        {
            UnitModel tank = m.Unit(1);
            tank.activeRange = null;

            m.Get<UpdateAllUnitRangesSignal>().Dispatch(m.Player("p1"), m.match.map.grid);

            Assert.True(tank.activeRange.IsLocationInMovementRange(m.Tile(0, 2)));
        }

        [Fact]
        public void AFailedMatchStateCommandStopsTheSequence()
        {
            MapVO map = JsonConvert.DeserializeObject<MapVO>(JsonConvert.SerializeObject(m.Get<IMapDataProvider>()["map_test"]));
            map.terrain_locations.RemoveAt(0);
            var broken = new MatchModel(m.match.vo, map);
            broken.turnActions.AddCommand(m.Create<EndTurnPlayerCommand>());

            m.Get<InitMatchStateSignal>().Dispatch(new MatchStateInitParams(broken, "p1"));

            // InitMatchStateCommand fails on the missing tile, so InitTurnActionsCommand never
            // resets the turn actions.
            Assert.Single(broken.turnActions.GetAllTurnCommands());
        }
    }
}
