using System.Linq;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The served missions as a new player meets them from the menu: what it owns from the start fights its first
    /// campaign mission and, with its deck, the practice mission that has a loadout; the CPU and its practice mission
    /// are offered in the menu.
    /// </summary>
    [Collection("BattleCore")]
    public class MissionMatchTests
    {
        /// <summary>The mission's CPU match made from the menu, loaded as CpuMatchTests loads it, to its first turn.</summary>
        private static MatchModel Start(ICrossContextInjectionBinder menu, string missionId)
        {
            menu.GetInstance<CreateMatchSignal>().Dispatch(new CreateMatchSignalParam(menu.GetInstance<IMissionDataProvider>()[missionId], null, true));
            return CpuMatchTests.LoadToFirstTurn(menu);
        }

        [Fact]
        public void ANewPlayersFirstMissionIsSetUpWithItsOwnHqAndUnitsAndTheMissionsTags()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToMenu().injectionBinder;
                string user = menu.GetInstance<IUserModel>().id;
                MatchModel match = Start(menu, "mission_1");

                Assert.True(match.vo.metadata.ContainsKey(MissionVO.TAG_ID_NO_DECK));
                Assert.True(match.vo.metadata.ContainsKey(MissionVO.TAG_ID_MATCH_CAMPAIGN));
                Assert.Null(match.settings.playerMatchSettings[user].unitDeck);
                PlayerStateModel player = match.state.playerStates[user];
                Assert.Equal("unit_hq_0", player.Hq.associatedUnitBuilding.id);
                Assert.Equal(new[] { "unit_grunt_0", "unit_tank_0" }, player.units.Select(unit => unit.id).OrderBy(id => id));
            }
        }

        [Fact]
        public void ANewPlayersDeckFightsTheLoadoutMissionWithItsUnitsAndItsSuperpowersOnTheHq()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToMenu().injectionBinder;
                string user = menu.GetInstance<IUserModel>().id;
                MatchModel match = Start(menu, "practice_deck_1");

                PlayerMatchSettingsModel settings = match.settings.playerMatchSettings[user];
                Assert.Equal(new[] { "SENSO_REVENGE" }, settings.unitDeck.sensoClasses);
                Assert.Equal("unit_senso_revenge_1", settings.unitClassIdToUnitDataRefs["SENSO_REVENGE"]);
                Assert.All(settings.unitDeck.unitClasses, unitClass => Assert.True(settings.unitClassIdToUnitDataRefs.ContainsKey(unitClass)));
                Assert.Equal(new[] { "comp_superpower_bomb_0", "comp_superpower_orbital_laser_0" },
                    match.state.playerStates[user].Hq.associatedUnitBuilding.GetComponents().OfType<BaseSuperPowerComponentModel>().Select(power => power.id));
                Assert.Contains("JET", match.state.playerStates[user].units.Select(unit => unit.unitClass));

                // The deck's superpowers on the factory bar (its deploy and bomb: CpuMatchTests.DeployAndBomb).
                RadioButtonContainerView bar = Object.FindObjectOfType<HudActionsPanelView>().factoryRadioButtonContainer;
                StartTests.Run(300, () => bar.buttons.Count > 0);
                Assert.Equal(new[] { "superpower-bomb", "superpower-laser" }, bar.buttons.OfType<HudSuperPowerActionButtonView>().Select(b => b.superPowerId).OrderBy(id => id));
                TileSelectedSignal select = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder.GetInstance<TileSelectedSignal>();
                UnitModel enemy = match.map.grid.GetTileAt(6, 4).unit;

                // The artillery, three tiles from the CPU's grunt, fires from where it stands: its tile, then the grunt's twice.
                UnitModel artillery = match.map.grid.GetTileAt(3, 4).unit;
                CpuMatchTests.Tap(select, artillery.currentTile, enemy.currentTile, enemy.currentTile);
                StartTests.Run(600, () => enemy.hp < enemy.hpMax);
                Assert.Equal(enemy.hpMax - artillery.attackComponent.damage, enemy.hp);
                Assert.Same(artillery, match.map.grid.GetTileAt(3, 4).unit);
            }
        }

        [Fact]
        public void TheDeckMissionsTurnPassesToTheCpuAndBackThenItsSurrenderByTheTwoBoxesMakesTheCpuWin()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToMenu().injectionBinder;
                string user = menu.GetInstance<IUserModel>().id;
                MatchModel match = Start(menu, "practice_deck_1");
                // The HUD's end turn, confirmed (units can still move): the CPU's turn passes to the player's next.
                UICamera.Notify(GameObject.Find("match_hud/EndTurn/Button"), "OnClick", null);
                PlayerLoop.Run(60);
                UICamera.Notify(GameObject.Find("match_hud/EndTurn/Button"), "OnClick", null);
                StartTests.Run(9000, () => match.state.currentTurn == 2 && CpuMatchTests.FlowState() is BattleFlowPlayerTurnState);
                Assert.Equal(user, match.state.currentPlayerState.id);
                // The surrender by the pause menu's two boxes: offline, the CPU wins.
                CpuMatchTests.SurrenderByTheBoxes();
                StartTests.Run(600, () => CpuMatchTests.FlowState() is BattleFlowGameOverState);
                Assert.Equal("spark_default", match.winnerId);
            }
        }

        [Fact]
        public void ASurrenderByThePauseMenusDialogInTheCpusTurnMakesTheCpuWin()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToMenu().injectionBinder;
                MatchModel match = Start(menu, "practice_deck_1");
                // The HUD's end turn, confirmed (units can still move): the CPU's turn.
                UICamera.Notify(GameObject.Find("match_hud/EndTurn/Button"), "OnClick", null);
                PlayerLoop.Run(60);
                UICamera.Notify(GameObject.Find("match_hud/EndTurn/Button"), "OnClick", null);
                StartTests.Run(900, () => match.state.currentPlayerState.id == "spark_default");
                // The pause menu (the HUD's back button), its surrender button, the dialog's Yes: the CPU wins.
                UICamera.Notify(Object.FindObjectOfType<BackButtonView>().button.gameObject, "OnClick", null);
                StartTests.Run(60, () => Object.FindObjectOfType<PauseMenuView>().isOpen);
                Assert.Equal("spark_default", match.state.currentPlayerState.id);
                UICamera.Notify(Object.FindObjectOfType<SurrenderButtonView>().m_inputDetectable.gameObject, "OnClick", null);
                PlayerLoop.Run(10);
                UICamera.Notify(Object.FindObjectOfType<GenericConfirmationDialogView>().m_yesButton.gameObject, "OnClick", null);
                StartTests.Run(600, () => CpuMatchTests.FlowState() is BattleFlowGameOverState);
                Assert.Equal("spark_default", match.winnerId);
            }
        }

        [Fact]
        public void TheBattleCreationOffersTheCpuAndItsPracticeMissionWhichTheRandomMissionButtonMakesAPracticeMatchOf()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToHome().injectionBinder;
                IMissionDataProvider missions = menu.GetInstance<IMissionDataProvider>();
                // The bots BattleCreationMediator lists: shown in the friends list, with a practice mission.
                Assert.Contains(menu.GetInstance<ISparkProfileDataProvider>().GetListData(),
                    bot => bot.displaysInFriendsList && missions.Filter(MissionVO.PRACTICE_MODE_META_KEY, bot.id).Any(mission => mission.id == "practice_1"));

                // The battles menu's random mission button, clicked: home's Battles button opens the menu.
                INavigationService navigation = menu.GetInstance<INavigationService>();
                StartTests.Run(600, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                UICamera.Notify(GameObject.Find("home/Battles"), "OnClick", null);
                StartTests.Run(100, () => navigation.IsViewOnTop(ViewId.BATTLESMENU));
                UICamera.Notify(GameObject.Find("battles_menu/RandomMission"), "OnClick", null);

                IMatchService matches = menu.GetInstance<IMatchService>();
                StartTests.Run(300, () => matches.GetPracticeMatches().Count == 1);
                Assert.Contains(Assert.Single(matches.GetPracticeMatches()).match_template_id, missions.Filter(MissionVO.PRACTICE_MODE_META_KEY).Select(mission => mission.id));
            }
        }
    }
}
