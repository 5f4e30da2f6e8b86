using strange.extensions.injector.api;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace RalveZa.Tests
{
    /// <summary>
    /// A practice match against the CPU from the menu, as a player plays it: made from the battle creation screen,
    /// loaded behind the loading screen (a tap), the player's turn ended with the HUD's end turn button, the CPU's
    /// turn played by the Spark agent, a surrender from the pause menu to game over and the results screen, whose
    /// back button leads to the menu. The turns start through the served universal match script.
    /// </summary>
    [Collection("BattleCore")]
    public class CpuMatchTests
    {
        private static void Tap(Component button)
        {
            UICamera.Notify(button.gameObject, "OnClick", null);
        }

        private static void Tap(TileSelectedSignal select, params TileModel[] tiles)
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

                // The battle creation screen: the CPU, its practice_1, the create button.
                navigation.PushModalView(ViewId.BATTLE_CREATION);
                StartTests.Run(300, () => Object.FindObjectOfType<BattleCreationView>() != null && Object.FindObjectOfType<BattleCreationView>().friendsListView.listViewDataSource.GetView().Count > 0);
                BattleCreationView creation = Object.FindObjectOfType<BattleCreationView>();
                Tap(creation.friendsListView.listViewDataSource.GetView()[0].cellInput);
                int practice = creation.mapsListView.listViewDataSource.GetData().FindIndex(mission => mission.id == "practice_1");
                Tap(creation.mapsListView.listViewDataSource.GetView()[practice].cellInput);
                Tap(creation.createBattleButtonView.buttonInput);

                // The loading screen waits for a tap; then the first turn, the player's, starts.
                InputDetectable screen = Object.FindObjectOfType<UISceneView>().tapGiantCollider;
                StartTests.Run(1500, () => screen.gameObject.activeInHierarchy);
                Tap(screen);
                StartTests.Run(3000, () => MatchSceneRoot.instance != null && FlowState() is BattleFlowPlayerTurnState);
                Assert.IsType<BattleFlowPlayerTurnState>(FlowState());
                MatchModel match = menu.GetInstance<ICurrentMatchService>().currentMatch;
                Assert.Equal("practice_1", match.vo.match_template_id);
                Assert.Equal(user, match.state.currentPlayerState.id);
                Assert.True(Object.FindObjectOfType<MatchHudView>().presentableView.isVisible);
                int turn = match.state.currentTurn;

                // The player's grunt moves through the HUD's tile selection: its tile, then a tile twice (the path, then its confirmation).
                TileSelectedSignal select = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder.GetInstance<TileSelectedSignal>();
                UnitModel grunt = match.map.grid.GetTileAt(1, 1).unit;
                Tap(select, grunt.currentTile, match.map.grid.GetTileAt(2, 3), match.map.grid.GetTileAt(2, 3));
                StartTests.Run(600, () => grunt.currentTile == match.map.grid.GetTileAt(2, 3) && EndTurn().gameObject.activeInHierarchy);
                Assert.Same(grunt, match.map.grid.GetTileAt(2, 3).unit);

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

                // Surrender from the pause menu, confirmed: game over, the match completed on the server, its results.
                Tap(Object.FindObjectOfType<SurrenderButtonView>().m_inputDetectable);
                PlayerLoop.Run(10);
                Tap(Object.FindObjectOfType<GenericConfirmationDialogView>().m_yesButton);
                StartTests.Run(3000, () => navigation.IsViewOnTop(ViewId.RESULTS));
                Assert.IsType<BattleFlowGameOverState>(FlowState());
                Assert.Equal("spark_default", match.winnerId);
                Assert.True(navigation.IsViewOnTop(ViewId.RESULTS));
                Assert.StartsWith("completed", (string)server.store.matches[match.id]["state"]);

                // Back from the results to the menu.
                MatchResultsScreenView results = Object.FindObjectOfType<MatchResultsScreenView>();
                StartTests.Run(3000, () => results.buttonContainer.activeInHierarchy);
                Tap(results.backButton);
                StartTests.Run(3000, () => MatchSceneRoot.instance == null);
                Assert.Null(MatchSceneRoot.instance);
                Assert.True(navigation.IsViewOnTop(ViewId.HEADQUARTERS));
            }
        }

        private static BasicButtonView EndTurn()
        {
            return Object.FindObjectOfType<BrickAsEndTurnView>().endTurnButton;
        }

        private static IState FlowState()
        {
            return MatchSceneRoot.instance == null ? null : ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder.GetInstance<IStateMachine<BattleFlowBlackboard>>().currentState;
        }
    }
}
