/*
 * Builds a fresh test match for each test and checks the limits that tank 1's pathfinding and
 * range queries put on it. A tile its movement cannot enter gives no path, a tile past its move
 * points is outside its movement range, and a unit past its attack distance is outside its attack
 * range.
 */
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The limits that the pathfinder and the range generator of BattleContext put on a move or an
    /// attack of tank 1 (3 move points, range 1) before any command is made.
    /// </summary>
    [Collection("BattleCore")]
    public class BattleRuleTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test starts on its own
        /// newly loaded and started match, and moves made in one test do not reach another.
        /// </summary>
        private readonly TestMatch m = new TestMatch();

        [Fact]
        public void ATileItsMovementCannotEnterIsUnreachable()
        {
            UnitModel tank = m.Unit(1);
            SwfPath path = m.Get<ISwfPathfinder>().FindSmartPath(tank.currentTile, m.Tile(1, 2), tank);

            // An unreachable tile still gives a path object, marked invalid and with no tiles;
            // FindValidPath below answers a refused move with null instead.
            Assert.False(path.isPathValid);
            Assert.Empty(path.pathTiles);
        }

        [Fact]
        public void AMovePastTheUnitsMovePointsIsRefused()
        {
            UnitModel tank = m.Unit(1);
            UnitRange range = m.Get<ISwfUnitRangeGenerator>().GetRangePaths(tank, tank.currentTile);

            // The range query agrees with the pathfinder: (0,2) is in movement range, but (0,3),
            // one step farther along the same column, is not.
            Assert.Null(m.Get<ISwfPathfinder>().FindValidPath(tank.currentTile, m.Tile(0, 3), tank));
            Assert.True(range.IsLocationInMovementRange(m.Tile(0, 2)));
            Assert.False(range.IsLocationInMovementRange(m.Tile(0, 3)));
        }

        [Fact]
        public void AnAttackOutOfRangeIsNotOffered()
        {
            UnitModel tank = m.Unit(1), armored = m.Unit(2), weak = m.Unit(4);
            UnitRange range = m.Get<ISwfUnitRangeGenerator>().GetRangePaths(tank, tank.currentTile);

            Assert.True(range.IsLocationInAttackRange(armored.currentTile));
            Assert.False(range.IsLocationInAttackRange(weak.currentTile));
            // The attack component's own distance check also refuses the weak unit, so both ways
            // of asking agree.
            Assert.False(tank.attackComponent.IsTileInAttackDistance(tank.currentTile, weak.currentTile));
        }
    }
}
