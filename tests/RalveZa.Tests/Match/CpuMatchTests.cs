using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace RalveZa.Tests
{
    /// <summary>
    /// A practice match against the CPU from the menu, as a player plays it: made from the battle creation screen,
    /// loaded behind the loading screen (a tap), the player's unit moved and its attack made through the tile
    /// selection, the turns ended with the HUD's end turn button, the CPU's turns played by the Spark agent (which
    /// moves to attack), a surrender from the pause menu to game over and the results screen, whose back button leads
    /// to the menu; or the CPU's HQ destroyed, a win whose rewards the results show. The turns start through the
    /// served universal match script.
    /// </summary>
    [Collection("BattleCore")]
    public class CpuMatchTests
    {
        private static void Tap(Component button)
        {
            UICamera.Notify(button.gameObject, "OnClick", null);
        }

        /// <summary>Taps on tiles through the HUD's tile selection, ten frames apart.</summary>
        internal static void Tap(TileSelectedSignal select, params TileModel[] tiles)
        {
            foreach (TileModel tile in tiles)
            {
                select.Dispatch(tile);
                PlayerLoop.Run(10);
            }
        }

        [Fact]
        public void APracticeMatchAgainstTheCpuPlaysFromTheMenuThroughACpuTurnToGameOverAndItsResults()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToHome().injectionBinder;
                INavigationService navigation = menu.GetInstance<INavigationService>();
                string user = menu.GetInstance<IUserModel>().id;

                MatchModel match = StartPractice(menu);
                int turn = match.state.currentTurn;

                // The player's grunt moves through the HUD's tile selection: its tile, then a tile twice (the path, then its confirmation).
                TileSelectedSignal select = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder.GetInstance<TileSelectedSignal>();
                UnitModel grunt = match.map.grid.GetTileAt(1, 1).unit;
                Tap(select, grunt.currentTile, match.map.grid.GetTileAt(2, 3), match.map.grid.GetTileAt(2, 3));
                StartTests.Run(600, () => grunt.currentTile == match.map.grid.GetTileAt(2, 3) && EndTurn().gameObject.activeInHierarchy);
                Assert.Same(grunt, match.map.grid.GetTileAt(2, 3).unit);
                // A long tap on it shows its attack range from where it now stands (its selection's range was from its start).
                IInjectionBinder scene = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder;
                scene.GetInstance<PlayerLongTappedTileSignal>().Dispatch(grunt.currentTile, true);
                Assert.Equal(scene.GetInstance<ISwfUnitRangeGenerator>().GetRangePaths(grunt, grunt.currentTile).attackableTiles, grunt.activeRange.attackableTiles);
                scene.GetInstance<PlayerLongTappedTileSignal>().Dispatch(grunt.currentTile, false);

                // The HUD's end turn (no unit can move: no confirmation is asked).
                Tap(EndTurn());
                StartTests.Run(3000, () => match.state.currentPlayerState.id != user && FlowState() is BattleFlowPlayerTurnState);
                Assert.Equal("spark_default", match.state.currentPlayerState.id);

                // The CPU's turn, which its Spark agent ends: the player's turn again.
                StartTests.Run(6000, () => match.state.currentPlayerState.id == user && FlowState() is BattleFlowPlayerTurnState);
                Assert.Equal(user, match.state.currentPlayerState.id);
                Assert.Equal(turn + 2, match.state.currentTurn);

                // The grunt moves within reach of the CPU's grunt, which moves to attack it in the CPU's turn.
                UnitModel enemy = match.map.grid.GetTileAt(6, 4).unit;
                Tap(select, grunt.currentTile, match.map.grid.GetTileAt(4, 4), match.map.grid.GetTileAt(4, 4));
                StartTests.Run(600, () => grunt.currentTile == match.map.grid.GetTileAt(4, 4) && EndTurn().gameObject.activeInHierarchy);
                Tap(EndTurn());
                StartTests.Run(9000, () => match.state.currentTurn == turn + 4 && FlowState() is BattleFlowPlayerTurnState);
                Assert.Equal(user, match.state.currentPlayerState.id);
                Assert.Equal(1, Point2.GridDistance(enemy.currentTile.position, grunt.currentTile.position));
                Assert.True(grunt.hp < grunt.hpMax);

                // The grunt attacks the CPU's grunt through the tile selection: its tile, the enemy's twice.
                int enemyHp = enemy.hp;
                Tap(select, grunt.currentTile, enemy.currentTile, enemy.currentTile);
                StartTests.Run(600, () => enemy.hp < enemyHp && !grunt.canAttack());
                Assert.True(enemy.hp < enemyHp);

                // The pause menu, from the HUD's back button (the info bar's), closed by a tap beside it (resume), opened again.
                BasicButtonView back = Object.FindObjectOfType<BackButtonView>().button;
                PauseMenuView pause = Object.FindObjectOfType<PauseMenuView>();
                Tap(back);
                StartTests.Run(60, () => pause.isOpen);
                Tap(pause.darkPlaneInputDetectable);
                StartTests.Run(60, () => !pause.contents.gameObject.activeSelf);
                Assert.False(pause.isOpen || pause.contents.gameObject.activeSelf);
                PlayerLoop.Run(30); // the back button takes one click each half second
                Tap(back);
                StartTests.Run(60, () => pause.isOpen);

                // Its surrender, confirmed: game over, the match completed on the server, its results.
                Tap(Object.FindObjectOfType<SurrenderButtonView>().m_inputDetectable);
                PlayerLoop.Run(10);
                Tap(Object.FindObjectOfType<GenericConfirmationDialogView>().m_yesButton);
                StartTests.Run(3000, () => navigation.IsViewOnTop(ViewId.RESULTS));
                Assert.IsType<BattleFlowGameOverState>(FlowState());
                Assert.Equal("spark_default", match.winnerId);
                Assert.True(navigation.IsViewOnTop(ViewId.RESULTS));
                Assert.StartsWith("completed", (string)server.store.matches[match.id]["state"]);
                Assert.Equal(10, server.store.players[user].xp);

                // Back from the results to the menu.
                MatchResultsScreenView results = Object.FindObjectOfType<MatchResultsScreenView>();
                StartTests.Run(3000, () => results.buttonContainer.activeInHierarchy);
                Tap(results.backButton);
                StartTests.Run(3000, () => MatchSceneRoot.instance == null);
                Assert.Null(MatchSceneRoot.instance);
                Assert.True(navigation.IsViewOnTop(ViewId.HEADQUARTERS));

                // A second match in the same run, mission_1 as its sector map's play makes it: its tank is selected and moved.
                menu.GetInstance<EnterCampaignMatchSignal>().Dispatch("mission_1");
                match = LoadToFirstTurn(menu);
                select = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder.GetInstance<TileSelectedSignal>();
                UnitModel tank = match.map.grid.GetTileAt(1, 0).unit;
                Tap(select, tank.currentTile, match.map.grid.GetTileAt(3, 0), match.map.grid.GetTileAt(3, 0));
                StartTests.Run(600, () => tank.currentTile == match.map.grid.GetTileAt(3, 0));
                Assert.Equal("TANK", match.map.grid.GetTileAt(3, 0).unit.unitClass);
            }
        }

        [Fact]
        public void DestroyingTheCpusHqWinsThePracticeMatchWhoseResultsShowItsRewards()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToHome().injectionBinder;
                string user = menu.GetInstance<IUserModel>().id;
                MatchModel match = StartPractice(menu);

                // Game over, won: the match completed on the server with the first win's rewards, which the results show.
                MatchResultsScreenView results = WinByAttackOnHq(match, match.map.grid.GetTileAt(1, 1).unit);
                Assert.IsType<BattleFlowGameOverState>(FlowState());
                Assert.Equal(user, match.winnerId);
                Assert.Equal("completed-victory", (string)server.store.matches[match.id]["state"]);
                Assert.Equal(50, server.store.players[user].xp);
                Assert.True(results.softRewardPresentable.gameObject.activeSelf);
                Assert.False(results.noRewardsIndicator.activeSelf);
            }
        }

        /// <summary>
        /// The program's console command kill_hq leaves the CPU's HQ one hit point; the unit's attack on it is the battle
        /// core's command, executed as the HUD's selection executes its commands. The results of the win.
        /// </summary>
        internal static MatchResultsScreenView WinByAttackOnHq(MatchModel match, UnitModel unit)
        {
            CUDLR.Console.Run("kill_hq");
            UnitModel hq = match.state.playerStates["spark_default"].Hq.associatedUnitBuilding;
            IPlayerCommandService commands = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder.GetInstance<IPlayerCommandService>();
            AttackUnitPlayerCommand attack = commands.CreatePlayerCommand<AttackUnitPlayerCommand>().Init(new List<int> { hq.uid }, hq.currentTile.uid, unit.GetAttackComponents()[0].id);
            attack.InitMovement(unit.uid, null);
            attack.commandExecuterFlags = 20L;
            commands.Execute(attack);
            MatchResultsScreenView results = null;
            StartTests.Run(3000, () => (results = Object.FindObjectOfType<MatchResultsScreenView>()) != null && results.buttonContainer.activeInHierarchy);
            return results;
        }

        private static MatchModel StartPractice(ICrossContextInjectionBinder menu)
        {
            INavigationService navigation = menu.GetInstance<INavigationService>();
            string user = menu.GetInstance<IUserModel>().id;

            // The battle creation screen: the CPU, its practice_1, the create button.
            navigation.PushModalView(ViewId.BATTLE_CREATION);
            StartTests.Run(300, () => Object.FindObjectOfType<BattleCreationView>() != null && Object.FindObjectOfType<BattleCreationView>().friendsListView.listViewDataSource.GetView().Count > 0);
            BattleCreationView creation = Object.FindObjectOfType<BattleCreationView>();
            Tap(creation.friendsListView.listViewDataSource.GetView()[0].cellInput);
            int practice = creation.mapsListView.listViewDataSource.GetData().FindIndex(mission => mission.id == "practice_1");
            Tap(creation.mapsListView.listViewDataSource.GetView()[practice].cellInput);
            Tap(creation.createBattleButtonView.buttonInput);

            // The first turn, the player's, starts.
            MatchModel match = LoadToFirstTurn(menu);
            Assert.Equal("practice_1", match.vo.match_template_id);
            Assert.Equal(user, match.state.currentPlayerState.id);
            Assert.True(Object.FindObjectOfType<MatchHudView>().presentableView.isVisible);
            // The map's grid, and the CPU's deck from its AI profile.
            Assert.Equal(8 * 6, match.map.grid.Count());
            Assert.Equal(new[] { "GRUNT", "TANK", "ARTILLERY" }, match.settings.playerMatchSettings["spark_default"].unitDeck.unitClasses);
            return match;
        }

        /// <summary>A match made from the menu: the loading screen waits for a tap, then the battle flow runs to the first turn.</summary>
        internal static MatchModel LoadToFirstTurn(ICrossContextInjectionBinder menu)
        {
            InputDetectable screen = Object.FindObjectOfType<UISceneView>().tapGiantCollider;
            StartTests.Run(1500, () => screen.gameObject.activeInHierarchy);
            Tap(screen);
            StartTests.Run(3000, () => MatchSceneRoot.instance != null && FlowState() is BattleFlowPlayerTurnState);
            Assert.IsType<BattleFlowPlayerTurnState>(FlowState());
            return menu.GetInstance<ICurrentMatchService>().currentMatch;
        }

        private static BasicButtonView EndTurn()
        {
            return Object.FindObjectOfType<BrickAsEndTurnView>().endTurnButton;
        }

        internal static IState FlowState()
        {
            return MatchSceneRoot.instance == null ? null : ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder.GetInstance<IStateMachine<BattleFlowBlackboard>>().currentState;
        }
    }
}
