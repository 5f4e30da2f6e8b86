using System;
using System.Linq;
using System.Text.RegularExpressions;
using RalveZa.EntitySelectionSystem;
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
    /// to the menu, and a later start's battles menu, which shows the match completed; or the CPU's HQ destroyed through the tile selection, a win whose rewards the results show, and the
    /// next match's taps reaching its own selection. The turns start through the served universal match script.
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
            string device = StartTests.NewDevice();
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToHome(device).injectionBinder;
                INavigationService navigation = menu.GetInstance<INavigationService>();
                string user = menu.GetInstance<IUserModel>().id;

                string log = ScreenTests.Exceptions(() =>
                {
                    MatchModel match = StartPractice(menu);
                    int turn = match.state.currentTurn;

                    // The player's grunt moves through the HUD's tile selection: its tile, then a tile twice (the path, then its confirmation).
                    IInjectionBinder scene = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder;
                    TileSelectedSignal select = scene.GetInstance<TileSelectedSignal>();
                    // Each HQ's idle effect, its indicator, holds its owner's id.
                    foreach (PlayerStateModel player in match.state.playerStates)
                        Assert.Equal(player.id, scene.GetInstance<IGameObjectService<BuildingModel>>().GetGameObject(player.Hq).GetComponentInChildren<HqIndicatorEffectView>(true).playerId);
                    UnitModel grunt = match.map.grid.GetTileAt(1, 1).unit;
                    // The path's preview walks the grunt to the tile, whose ghost goes as it arrives; the move waits for the confirmation.
                    Transform gruntView = scene.GetInstance<IGameObjectService<UnitModel>>().GetGameObject(grunt).transform;
                    Vector3 stop = scene.GetInstance<IMatchGridService>().TileToWorld(new Point2(2, 3));
                    int views = Object.FindObjectsOfType<UnitView>().Length;
                    Tap(select, grunt.currentTile, match.map.grid.GetTileAt(2, 3));
                    StartTests.Run(300, () => new Vector2(gruntView.position.x - stop.x, gruntView.position.z - stop.z).magnitude < 0.1f && Object.FindObjectsOfType<UnitView>().Length == views);
                    Assert.True(new Vector2(gruntView.position.x - stop.x, gruntView.position.z - stop.z).magnitude < 0.1f);
                    Assert.Equal(views, Object.FindObjectsOfType<UnitView>().Length);
                    Assert.Same(grunt, match.map.grid.GetTileAt(1, 1).unit);
                    Tap(select, match.map.grid.GetTileAt(2, 3));
                    StartTests.Run(600, () => grunt.currentTile == match.map.grid.GetTileAt(2, 3) && EndTurn().gameObject.activeInHierarchy);
                    Assert.Same(grunt, match.map.grid.GetTileAt(2, 3).unit);
                    // A long tap on it shows its attack range from where it now stands (its selection's range was from its start).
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
                });

                // A later start on the device: the battles menu shows the practice match's cell completed (the server's
                // active matches hold it until its results are fetched), with its view results button.
                StartTests.EndProgram();
                navigation = StartTests.StartToMenu(device).injectionBinder.GetInstance<INavigationService>();
                StartTests.Run(600, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                BattleCellView cell = null;
                log += ScreenTests.Exceptions(() =>
                {
                    Tap(GameObject.Find("home/Battles").transform);
                    StartTests.Run(300, () => (cell = Object.FindObjectOfType<BattleCellView>()) != null);
                    PlayerLoop.Run(60);
                });
                Assert.True(navigation.IsViewOnTop(ViewId.BATTLESMENU));
                Assert.True(cell.viewResultsButton.gameObject.activeInHierarchy);

                // Nothing throws but the mediators whose OnEnable runs before their injection, as in Unity.
                string[] inUnity = { "MatchCameraMediator.cs:line 52", "LanguageSettingsMediator.cs:line 119", "AchievementsProfileMediator.cs:line 45" };
                Assert.Empty(Regex.Matches(log, @"^Exception: .*\n\s+at .*[/\\](\S+:line \d+)", RegexOptions.Multiline).Cast<System.Text.RegularExpressions.Match>().Select(thrown => thrown.Groups[1].Value).Except(inUnity));
            }
        }

        /// <summary>
        /// practice_deck_1 from the battle creation, played to a win in the player's turn: the factory bar's deploy and
        /// bomb, then each turn the grunts march on the CPU's HQ and attack it, the jet attacks the CPU's grunt once the
        /// CPU has destroyed the artillery, and the laser fires once the player holds its points (its multiplier and its
        /// tool tip show). Then a second match in the same run, whose HQ, factory bar and bomb answer taps (the finished
        /// match's selection hears none). No placeholder throws, no label is given a null key, the camera
        /// blends only to shots of its sequence and each unit view has a renderer to colour.
        /// </summary>
        [Fact]
        public void ThePracticeDeckMatchIsWonInThePlayersTurnWithADeployTheBombTheLaserAndAUnitLostOnEachSideThenTheNextMatchAnswersTaps()
        {
            string log = ScreenTests.Exceptions(() =>
            {
                using (GameServer.Server server = StartTests.StartServer())
                {
                    ICrossContextInjectionBinder menu = StartTests.StartToHome().injectionBinder;
                    string user = menu.GetInstance<IUserModel>().id;
                    MatchModel match = StartPractice(menu, "practice_deck_1");
                    PlayerStateModel player = match.state.playerStates[user], cpu = match.state.playerStates["spark_default"];
                    UnitModel hq = cpu.Hq.associatedUnitBuilding, enemy = cpu.units.Single();
                    TileModel hqTile = hq.currentTile;
                    IInjectionBinder scene = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder;
                    TileSelectedSignal select = scene.GetInstance<TileSelectedSignal>();
                    Func<bool> idle = scene.GetInstance<IPlayerCommandService>().IsIdle;
                    HudActionsPanelView panel = Object.FindObjectOfType<HudActionsPanelView>();
                    RadioButtonContainerView bar = panel.factoryRadioButtonContainer;
                    StartTests.Run(300, () => bar.buttons.Count > 0);
                    int buttons = bar.buttons.Count;
                    Func<bool> barStands = () => panel.factoryPresentable.isVisible && panel.factoryPresentable.gameObject.activeInHierarchy && bar.buttons.Count == buttons;

                    // The factory bar's grunt deployed and the bomb on the CPU's grunt (its meteor flies): the bar still stands,
                    // and the end turn below completes.
                    DeployAndBomb(match, player);
                    PlayerLoop.Run(60);
                    Assert.True(barStands());

                    int cpuPoints = 0;
                    for (int turns = 0; match.winnerId == null && turns < 12; turns++)
                    {
                        // The HUD's end turn (confirmed while units can still move); the next turn, the player's, starts with the bar.
                        int turn = match.state.currentTurn;
                        Tap(EndTurn());
                        PlayerLoop.Run(60);
                        if (match.state.currentTurn == turn) Tap(EndTurn());
                        StartTests.Run(9000, () => match.state.currentTurn == turn + 2 && FlowState() is BattleFlowPlayerTurnState);
                        Assert.Equal(turn + 2, match.state.currentTurn);
                        Assert.True(barStands());
                        cpuPoints = Math.Max(cpuPoints, cpu.objectivesBonusPoints);

                        foreach (UnitModel unit in player.units.ToList())
                        {
                            TileModel from = unit.currentTile;
                            if (unit.unitClass == "GRUNT" && unit.activeRange.attackableTiles.Contains(hqTile))
                            {
                                int hp = hq.hp;
                                Tap(select, from, hqTile, hqTile);
                                StartTests.Run(900, idle);
                                Assert.True(hq.hp < hp);
                            }
                            else if (unit.unitClass == "GRUNT")
                            {
                                TileModel to = unit.activeRange.walkableTiles.Where(t => t.unit == null).OrderBy(t => Point2.GridDistance(t.position, hqTile.position)).First();
                                Tap(select, from, to, to);
                                StartTests.Run(600, idle);
                                Assert.Same(unit, to.unit);
                            }
                            else if (unit.unitClass == "JET" && enemy.isAlive && unit.activeRange.attackableTiles.Contains(enemy.currentTile) && player.units.All(u => u.unitClass != "ARTILLERY"))
                            {
                                Tap(select, from, enemy.currentTile, enemy.currentTile);
                                StartTests.Run(900, idle);
                                Assert.False(enemy.isAlive);
                            }
                            if (match.winnerId != null) break;
                        }

                        // The laser's button, pressed again to confirm, then the CPU's HQ: paid from the points of the grunt destroyed.
                        if (match.winnerId == null && player.objectivesBonusPoints >= 2)
                        {
                            int hp = hq.hp;
                            HudSuperPowerActionButtonView laser = bar.buttons.OfType<HudSuperPowerActionButtonView>().Single(b => b.superPowerId == "superpower-laser");
                            Tap(laser);
                            PlayerLoop.Run(10);
                            Tap(laser);
                            PlayerLoop.Run(10);
                            Tap(select, hqTile);
                            StartTests.Run(900, idle);
                            Assert.Equal(hp - 5, hq.hp);
                            // Its multiplier shows, and a tap on its info shows its tool tip with the damage.
                            HudLaserMultiplierView multiplier = Object.FindObjectOfType<HudLaserMultiplierView>();
                            Assert.True(multiplier.multiplierGo.activeInHierarchy);
                            Tap(multiplier.multiplierInfoInputDetectable);
                            Assert.Equal("The HQ laser deals 5 damage.", multiplier.multiplierToolTip.bodyLabel.localizedText);
                        }
                    }

                    // Won in the player's own turn: a unit lost on each side, the CPU's combo (3 points) passed without freezing a turn.
                    StartTests.Run(3000, () => Object.FindObjectOfType<MatchResultsScreenView>() != null);
                    Assert.Equal(user, match.winnerId);
                    Assert.Equal(user, match.state.currentPlayerState.id);
                    Assert.IsType<BattleFlowGameOverState>(FlowState());
                    Assert.DoesNotContain(player.units, unit => unit.unitClass == "ARTILLERY");
                    Assert.False(enemy.isAlive);
                    Assert.True(cpuPoints >= 3);
                    Assert.Equal(0, player.objectivesBonusPoints);

                    // A second match in the same run: the player's HQ selected by its tap, then the factory bar and the bomb.
                    MatchResultsScreenView results = Object.FindObjectOfType<MatchResultsScreenView>();
                    StartTests.Run(3000, () => results.buttonContainer.activeInHierarchy);
                    Tap(results.backButton);
                    StartTests.Run(3000, () => MatchSceneRoot.instance == null);
                    match = StartPractice(menu, "practice_deck_1");
                    select = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder.GetInstance<TileSelectedSignal>();
                    BuildingModel building = match.state.playerStates[user].Hq;
                    Tap(select, building.currentTile);
                    Assert.Same(building, Object.FindObjectOfType<EntitySelectionController>().highLevelStateMachine.data.selectedBuilding);
                    DeployAndBomb(match, match.state.playerStates[user]);
                }
            });
            string[] placeholders = { "HudPowerBarView.cs", "SuperPowerBombVisualPlayerCommand.cs", "TurboAnimatorWrapper.cs", "UnitFloatingNumberIndicator.cs",
                "UnitAttackEffectController.cs", "HqLaserEffectView.cs", "HudActionsPanelMediator.cs", "UnitRunRandomIdles.cs", "HudPlayerHealthBarView.cs", "Shaker.cs",
                "ToolTipView.cs", "UnitMoreInfoView.cs", "HudUnitInfoStatCellView.cs" };
            Assert.DoesNotContain(placeholders, file => log.Contains(file));
            Assert.DoesNotContain("key cannot be null", log);
            Assert.DoesNotContain("BlendToShot error", log);
            Assert.DoesNotContain("No renderes found", log);
        }

        /// <summary>The surrender by the pause menu's two boxes, from the HUD's back button: the second tick surrenders.</summary>
        internal static void SurrenderByTheBoxes()
        {
            Tap(Object.FindObjectOfType<BackButtonView>().button);
            StartTests.Run(60, () => Object.FindObjectOfType<PauseMenuView>().isOpen);
            SurrenderDualCheckmarkView boxes = Object.FindObjectOfType<SurrenderDualCheckmarkView>();
            Tap(boxes.check1InputDetectable);
            Tap(boxes.check2InputDetectable);
        }

        /// <summary>
        /// practice_deck_1's turn through the factory bar: its grunt, then a tile twice (its preview, then the confirmation):
        /// the grunt on the board, its cost taken; the bomb's button, whose info the HUD shows (its damage, its
        /// description), then the CPU's grunt twice: its damage taken, its cost paid.
        /// </summary>
        internal static void DeployAndBomb(MatchModel match, PlayerStateModel player)
        {
            RadioButtonContainerView bar = Object.FindObjectOfType<HudActionsPanelView>().factoryRadioButtonContainer;
            StartTests.Run(300, () => bar.buttons.Count > 0);
            TileSelectedSignal select = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder.GetInstance<TileSelectedSignal>();
            int funds = player.funds;
            Tap(bar.buttons.OfType<HudFactoryActionButtonView>().Single(b => b.associatedUnit.unitClass == "GRUNT"));
            PlayerLoop.Run(10);
            TileModel tile = match.map.grid.GetTileAt(2, 0);
            Tap(select, tile, tile);
            StartTests.Run(600, () => tile.unit != null);
            Assert.Equal("GRUNT", tile.unit.unitClass);
            Assert.Equal(funds - 2, player.funds);

            UnitModel enemy = match.map.grid.GetTileAt(6, 4).unit;
            Tap(bar.buttons.OfType<HudSuperPowerActionButtonView>().Single(b => b.superPowerId == "superpower-bomb"));
            PlayerLoop.Run(10);
            HudUnitInfoView info = Object.FindObjectOfType<HudUnitInfoView>();
            Assert.Equal("4", info.superStats.meteorDamageCell.statInfoLabel.localizedText);
            Assert.Equal("Bombs a tile and the tiles around it.", info.superDescription.localizedText);
            Tap(select, enemy.currentTile, enemy.currentTile);
            StartTests.Run(600, () => enemy.hp < enemy.hpMax);
            Assert.Equal(enemy.hpMax - 4, enemy.hp);
            Assert.Equal(funds - 2 - 3, player.funds);
        }

        /// <summary>
        /// The unit walks through the tile selection to each stop, a turn each (the end turn, confirmed if asked, then the
        /// CPU's turn), then attacks the CPU's HQ, which the program's console command kill_hq leaves one hit point: the
        /// unit's tile, then the HQ's twice. The results of the win, in the player's own turn.
        /// </summary>
        internal static MatchResultsScreenView WinByAttackOnHq(MatchModel match, UnitModel unit, params TileModel[] stops)
        {
            TileSelectedSignal select = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder.GetInstance<TileSelectedSignal>();
            foreach (TileModel stop in stops)
            {
                int turn = match.state.currentTurn;
                Tap(select, unit.currentTile, stop, stop);
                StartTests.Run(600, () => unit.currentTile == stop && EndTurn().gameObject.activeInHierarchy);
                Tap(EndTurn());
                PlayerLoop.Run(10);
                if (Object.FindObjectOfType<BrickAsEndTurnView>().isConfirming) Tap(EndTurn());
                StartTests.Run(9000, () => match.state.currentTurn == turn + 2 && FlowState() is BattleFlowPlayerTurnState);
            }
            CUDLR.Console.Run("kill_hq");
            UnitModel hq = match.state.playerStates["spark_default"].Hq.associatedUnitBuilding;
            Tap(select, unit.currentTile, hq.currentTile, hq.currentTile);
            MatchResultsScreenView results = null;
            StartTests.Run(3000, () => (results = Object.FindObjectOfType<MatchResultsScreenView>()) != null && results.buttonContainer.activeInHierarchy);
            return results;
        }

        private static MatchModel StartPractice(ICrossContextInjectionBinder menu, string missionId = "practice_1")
        {
            INavigationService navigation = menu.GetInstance<INavigationService>();
            string user = menu.GetInstance<IUserModel>().id;

            // The battle creation screen: the CPU, its practice mission, the create button.
            navigation.PushModalView(ViewId.BATTLE_CREATION);
            StartTests.Run(300, () => Object.FindObjectOfType<BattleCreationView>() != null && Object.FindObjectOfType<BattleCreationView>().friendsListView.listViewDataSource.GetView().Count > 0);
            BattleCreationView creation = Object.FindObjectOfType<BattleCreationView>();
            Tap(creation.friendsListView.listViewDataSource.GetView()[0].cellInput);
            int practice = creation.mapsListView.listViewDataSource.GetData().FindIndex(mission => mission.id == missionId);
            Tap(creation.mapsListView.listViewDataSource.GetView()[practice].cellInput);
            Tap(creation.createBattleButtonView.buttonInput);

            // The first turn, the player's, starts.
            MatchModel match = LoadToFirstTurn(menu);
            Assert.Equal(missionId, match.vo.match_template_id);
            Assert.Equal(user, match.state.currentPlayerState.id);
            Assert.True(Object.FindObjectOfType<MatchHudView>().presentableView.isVisible);
            // The loading screen has gone.
            Assert.False(UIPrefabDataBase.ViewByViewId(ViewId.LOADING).view.GetComponent<LoadingScreenView>().presentableView.isVisible);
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
