/*
 * Runs each job of a match as one player command through TestMatch: m.Create builds a command,
 * Init and InitMovement give it uids, m.Run plays it on the match, and the assertions read units,
 * tiles and players back through m.Unit, m.Tile and m.Player. xUnit builds a new instance per
 * test, so each test starts from a fresh TestMatch and no hp, funds or points carry over between
 * tests. Expected numbers are written as the sums that give them: 8 - 3 is the starting funds less
 * a cost.
 */
using System.Collections.Generic;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// Each job of a match, as a player command run by the PlayerCommandService of BattleContext.
    /// Tank 1 (whose kill heals it by the damage dealt) and grunt 3 of p1 face armored 2 and weak 4 of p2; p1 starts
    /// its turn with 8 funds.
    /// </summary>
    [Collection("BattleCore")]
    public class BattleCommandTests
    {
        private readonly TestMatch m = new TestMatch();

        [Fact]
        public void CreateUnitDeploysOnTheHqForItsCost()
        {
            TileModel hqTile = m.Hq("p1").currentTile;
            // The tank lands on the HQ tile while the HQ building still stands there, as the
            // unitClass check shows; funds go from 8 to 5 for a cost of 3.
            var command = m.Create<CreateUnitPlayerCommand>().Init("unit_tank_0", "", hqTile.uid, isNewlyDeploying: true);
            UnitModel tank = ((CreateUnitCommandResult)m.Run(command)).unitCreated;

            Assert.Same(tank, m.Unit(command.createdUnitUid));
            Assert.Same(hqTile, tank.currentTile);
            Assert.Equal("HQ", hqTile.unit.unitClass);
            Assert.Contains(tank, m.Player("p1").units);
            Assert.Equal(10, tank.hp);
            Assert.Equal(8 - 3, m.Player("p1").funds);
            Assert.Contains("TANK", m.Player("p1").usedUnits);
        }

        [Fact]
        public void MoveFollowsThePathAndKeepsItsCost()
        {
            UnitModel tank = m.Unit(1);
            // From (1,1) to (0,2) the path costs 1 + 2 = 3, and the result must echo the same uid
            // list.
            SwfPath path = m.Get<ISwfPathfinder>().FindValidPath(tank.currentTile, m.Tile(0, 2), tank);
            Assert.Equal(1 + 2, path.totalCost);

            var command = m.Create<WaitUnitPlayerCommand>().Init();
            command.InitMovement(tank.uid, path.pathTiles.GetPathUids());
            var result = (WaitUnitPlayerCommandResult)m.Run(command);

            Assert.Same(m.Tile(0, 2), tank.currentTile);
            Assert.Same(tank, m.Tile(0, 2).unit);
            Assert.Null(m.Tile(1, 1).unit);
            Assert.Equal(path.pathTiles.GetPathUids(), result.path.GetPathUids());
            Assert.False(tank.canMove());
        }

        [Fact]
        public void AttackDealsDamageAfterArmorAndTakesTheCounter()
        {
            UnitModel tank = m.Unit(1), armored = m.Unit(2);
            m.Run(Attack(tank, armored));

            // Armored loses 6 / 2 = 3 (10 to 7); the counter costs the tank 4 / 2 = 2 (10 to 8).
            Assert.Equal(10 - 6 / 2, armored.hp);
            Assert.Equal(10 - 4 / 2, tank.hp);
            Assert.False(tank.canAttack());
        }

        [Fact]
        public void APreviewOfTheAttackAddsNothingToThePlayersDamageStats()
        {
            UnitModel tank = m.Unit(1), armored = m.Unit(2);
            // PreView leaves the stats alone: after it and one real attack the totals hold one
            // attack only, 3 for p1 and 2 for p2.
            Attack(tank, armored).PreView(m.match);
            m.Run(Attack(tank, armored));

            Assert.Equal(6 / 2, m.Player("p1").stats.totalDamage);
            Assert.Equal(4 / 2, m.Player("p2").stats.totalDamage);
        }

        [Fact]
        public void AttackThatKillsRemovesTheUnitAndScoresItsPoints()
        {
            UnitModel grunt = m.Unit(3), weak = m.Unit(4);
            var result = (AttackUnitCommandResult)m.Run(Attack(grunt, weak));

            // The dead unit leaves p2's list and its tile, though weak.currentTile still names
            // that tile; p1 gains 4 points.
            Assert.NotNull(result.attackUnitCommandPerAttackResult[0].affectedTargets[0].targetDestroyed);
            Assert.DoesNotContain(weak, m.Player("p2").units);
            Assert.Null(weak.currentTile.unit);
            Assert.Equal(4, m.Player("p1").objectivesBonusPoints);
        }

        [Fact]
        public void AKillByDamageEqualToTheTargetsHpGivesTheAttackerItsSelfEffectOnKill()
        {
            UnitModel tank = m.Unit(1), armored = m.Unit(2);
            // The 3 damage now equals armored's hp; the kill heals the tank by 3 to 7, and ending
            // at 7 shows no counter landed.
            tank.hp = 4;
            armored.hp = 6 / 2;
            m.Run(Attack(tank, armored));

            Assert.False(armored.isAlive);
            Assert.Equal(4 + 6 / 2, tank.hp);
        }

        [Fact]
        public void LoadThenUnloadCarriesTheUnit()
        {
            UnitModel grunt = m.Unit(3), truck = m.Unit(5);
            var load = m.Create<LoadUnitPlayerCommand>().Init(truck.uid);
            // The grunt moves from (4,1) onto the truck's tile (4,0); after that only the truck
            // stands there.
            load.InitMovement(grunt.uid, new List<int> { grunt.currentTile.uid, truck.currentTile.uid });
            m.Run(load);

            Assert.Contains(grunt, truck.loadedUnits);
            Assert.True(grunt.isLoadedIntoUnit);
            Assert.Same(truck, m.Tile(4, 0).unit);
            Assert.Null(m.Tile(4, 1).unit);

            var unload = m.Create<UnloadUnitPlayerCommand>().Init(grunt.uid, m.Tile(5, 0).uid);
            unload.InitMovement(truck.uid, null);
            m.Run(unload);

            Assert.Empty(truck.loadedUnits);
            Assert.Same(grunt, m.Tile(5, 0).unit);
            Assert.Same(m.Tile(5, 0), grunt.currentTile);
        }

        [Fact]
        public void WaitEndsTheUnitsTurnWhereItStands()
        {
            UnitModel tank = m.Unit(1);
            var wait = m.Create<WaitUnitPlayerCommand>().Init();
            wait.InitMovement(tank.uid, new List<int> { tank.currentTile.uid });
            m.Run(wait);

            Assert.Same(m.Tile(1, 1), tank.currentTile);
            Assert.True(tank.isExhausted());
        }

        [Fact]
        public void BombHitsTheEnemiesInItsAreaAndSparesOwnUnits()
        {
            UnitModel tank = m.Unit(1), armored = m.Unit(2);
            // The bomb hits the armored unit for 4 (10 to 6), spares p1's tank, costs 3 funds and
            // records its id as used.
            m.Run(m.SuperPower<SuperPowerBombPlayerCommand>("sp_bomb", c => c.Init(armored.currentTile.uid)));

            Assert.Equal(10 - 4, armored.hp);
            Assert.Equal(10, tank.hp);
            Assert.Equal(8 - 3, m.Player("p1").funds);
            Assert.Contains("sp_bomb", m.Player("p1").usedSuperPowers);
        }

        [Fact]
        public void HqLaserStrikesTheOpponentHqWithTheTierThePointsBuy()
        {
            // With 5 points the laser takes 8 off p2's HQ (20 to 12) for 4 points, leaving 1;
            // funds stay at 8.
            m.Player("p1").objectivesBonusPoints = 5;
            m.Run(m.SuperPower<SuperPowerHqLaserPlayerCommand>("sp_laser", c => { }));

            Assert.Equal(20 - 8, m.Hq("p2").associatedUnitBuilding.hp);
            Assert.Equal(5 - 4, m.Player("p1").objectivesBonusPoints);
            Assert.Equal(8, m.Player("p1").funds);
        }

        [Fact]
        public void InspireHealsTheUnitAndGivesItArmor()
        {
            UnitModel tank = m.Unit(1);
            tank.hp = 4;
            m.Run(m.SuperPower<SuperPowerInspirePlayerCommand>("sp_inspire", c => c.Init(tank.uid)));

            Assert.Equal(4 + 3, tank.hp);
            Assert.Equal(0.5f, tank.defenseCombatFactor);
            Assert.Equal(8 - 2, m.Player("p1").funds);
        }

        [Fact]
        public void TeleportMovesTheUnitWhichPicksUpTheLootThere()
        {
            UnitModel grunt = m.Unit(3);
            // Tile (3,3) holds loot: funds go 8 - 2 for the power + 5 picked up = 11.
            m.Run(m.SuperPower<SuperPowerTeleportPlayerCommand>("sp_teleport", c => c.Init(grunt.uid, m.Tile(3, 3).uid)));

            Assert.Same(grunt, m.Tile(3, 3).unit);
            Assert.Null(m.Tile(4, 1).unit);
            Assert.Null(m.Tile(3, 3).loot);
            Assert.Equal(8 - 2 + 5, m.Player("p1").funds);
        }

        [Fact]
        public void EndTurnAndNewTurnGrantTheNextPlayerItsIncome()
        {
            // p2 starts its turn with 1 + 5 + 2 = 8 funds, while p1 is left with 1.
            StartNewTurnPlayerCommandResult result = m.NextTurn();

            Assert.Same(m.Player("p2"), result.playerState);
            Assert.Equal(1, m.Player("p1").funds);
            Assert.Equal(1 + 5 + 2, m.Player("p2").funds);
        }

        [Fact]
        public void DestroyingAnHqEndsTheMatch()
        {
            // Only 2 points, yet the laser still destroys an HQ at 3 hp: p1 wins by
            // HostileTakeover, p2 loses every building, and tile (5,4) turns back to plain.
            m.Hq("p2").associatedUnitBuilding.hp = 3;
            m.Player("p1").objectivesBonusPoints = 2;
            m.Run(m.SuperPower<SuperPowerHqLaserPlayerCommand>("sp_laser", c => { }));

            Assert.Equal("p1", m.match.winnerId);
            Assert.Equal(GameOverReason.HostileTakeover, m.match.state.gameOverReason);
            Assert.Empty(m.Player("p2").buildings);
            Assert.Equal("plain", m.Tile(5, 4).terrain.id);
        }

        [Fact]
        public void SerializedCommandsReadBackToTheSameText()
        {
            // Eleven bracketed commands joined by '#'; writing them back must give the same
            // string, including the spaces in the inspire and teleport entries.
            const string turn = "[wait,1,2,7,6,]#[attack,3,0,attack_6,11,1,4,]#[load,3,2,10,4,5]#[unload,5,0,3,11]"
                + "#[create,unit_tank_0,,0,True,False,6]#[end,]#[gameover,p1,6]#[hqlaser,0,sp_laser]"
                + "#[inspire, 0,sp_inspire,1,]#[teleport,0,sp_teleport,3, 21]#[bomb,0,sp_bomb,8]";
            var commands = m.Get<IPlayerCommandDeserializer<string>>().DeserializeCommandList(turn);

            Assert.Equal(11, commands.Count);
            Assert.Equal(turn, m.Get<IPlayerCommandSerializer<string>>().SerializeCommandList(commands));
        }

        private AttackUnitPlayerCommand Attack(UnitModel attacker, UnitModel target)
        {
            // The target goes in as a one-uid list with its tile uid and the attacker's attack
            // component id; the movement path is null.
            var command = m.Create<AttackUnitPlayerCommand>().Init(new List<int> { target.uid }, target.currentTile.uid, attacker.attackComponent.id);
            command.InitMovement(attacker.uid, null);
            return command;
        }
    }
}
