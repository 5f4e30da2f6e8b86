using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace RalveZa.Tests
{
    /// <summary>
    /// The campaign as a player plays it from home: the world map's campaign_1, then its sector map's mission_1 node and
    /// play button make the mission's match on the server stand-in. The grunt walks onto the mission's loot over two
    /// turns, the CPU's turn between them ends, the CPU's HQ falls to the tank, and the sector map then shows mission_1
    /// completed and mission_2, which the campaign data unlocks with it, open. A locked puzzle
    /// mission offers no start.
    /// </summary>
    [Collection("BattleCore")]
    public class CampaignTests
    {
        /// <summary>A button found by its path once the screen's input has had time to turn on.</summary>
        private static void Tap(string button)
        {
            PlayerLoop.Run(60);
            UICamera.Notify(GameObject.Find(button), "OnClick", null);
        }

        /// <summary>Home's campaign button, then the world map's campaign_1: its sector map, whose node of the mission is given.</summary>
        private static CampaignMissionNodeView SectorMap(INavigationService navigation, string node)
        {
            Tap("home/Campaign");
            StartTests.Run(300, () => navigation.IsViewOnTop(ViewId.CAMPAIGN_WORLD_MAP));
            Tap("CampaignMap/Campaign/Sections/Campaign1");
            StartTests.Run(300, () => navigation.IsViewOnTop(ViewId.CAMPAIGN_SECTOR_MAP));
            PlayerLoop.Run(60);
            return GameObject.Find("campaign_sector_map/Campaign/Campaign1/" + node).GetComponent<CampaignMissionNodeView>();
        }

        [Fact]
        public void TheFirstMissionPlayedFromTheSectorMapIsWonAndOpensTheNext()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToHome().injectionBinder;
                var navigation = menu.GetInstance<INavigationService>();
                string user = menu.GetInstance<IUserModel>().id;
                Assert.Equal(CampaignNodeViewState.Locked, SectorMap(navigation, "Mission2").nodeViewState);
                Tap("campaign_sector_map/Campaign/Campaign1/Mission1");
                Tap("campaign_sector_map/Play");
                MatchModel match = CpuMatchTests.LoadToFirstTurn(menu);
                Assert.Equal("mission_1", (string)server.store.matches[match.id]["match_template_id"]);

                // The grunt walks to the loot (at one of its group's two places) through the tile selection, over two turns.
                TileSelectedSignal select = ((MatchSceneContext)MatchSceneRoot.instance.context).injectionBinder.GetInstance<TileSelectedSignal>();
                UnitModel grunt = match.map.grid.GetTileAt(1, 1).unit;
                TileModel loot = match.state.loot.Single().currentTile;
                TileModel halfway = loot.position.x == 4 ? match.map.grid.GetTileAt(3, 2) : match.map.grid.GetTileAt(2, 3);
                CpuMatchTests.Tap(select, grunt.currentTile, halfway, halfway);
                StartTests.Run(600, () => grunt.currentTile == halfway);
                // The end turn, confirmed (the tank has not moved); the CPU's turn ends.
                Tap("match_hud/EndTurn/Button");
                Tap("match_hud/EndTurn/Button");
                StartTests.Run(9000, () => match.state.currentTurn == 2 && CpuMatchTests.FlowState() is BattleFlowPlayerTurnState);
                int funds = match.state.playerStates[user].funds;
                CpuMatchTests.Tap(select, grunt.currentTile, loot, loot);
                StartTests.Run(600, () => grunt.currentTile == loot && match.state.loot.Count == 0);
                Assert.Empty(match.state.loot);
                Assert.Equal(funds + 5, match.state.playerStates[user].funds);

                // The tank reaches the CPU's HQ in two turns and destroys it in its third, through the tile selection: won.
                MatchResultsScreenView results = CpuMatchTests.WinByAttackOnHq(match, match.map.grid.GetTileAt(1, 0).unit, match.map.grid.GetTileAt(4, 0), match.map.grid.GetTileAt(7, 2));
                Assert.Equal("completed-victory", (string)server.store.matches[match.id]["state"]);

                // Back home; the sector map shows mission_1 completed and mission_2 open.
                UICamera.Notify(results.backButton.gameObject, "OnClick", null);
                StartTests.Run(3000, () => MatchSceneRoot.instance == null && navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                Assert.Equal(CampaignNodeViewState.Ready, SectorMap(navigation, "Mission2").nodeViewState);
                Assert.Equal(CampaignNodeViewState.Completed, GameObject.Find("campaign_sector_map/Campaign/Campaign1/Mission1").GetComponent<CampaignMissionNodeView>().nodeViewState);
            }
        }

        [Fact]
        public void ALockedPuzzleMissionShowsItsUnavailableMarkInsteadOfItsStartButton()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToHome();
                // The signal a tier mission button dispatches on its click.
                menu.injectionBinder.GetInstance<ShowPuzzleMatchSignal>().Dispatch(new PuzzleMissionStateData(true, false, "mission_1"));
                PuzzleMatchView puzzle = null;
                StartTests.Run(100, () => (puzzle = UnityEngine.Object.FindObjectOfType<PuzzleMatchView>()) != null && !puzzle.startMatchButton.gameObject.activeSelf);
                Assert.True(puzzle.missionUnavailableGo.activeSelf);
                Assert.False(puzzle.startMatchButton.gameObject.activeSelf);
            }
        }
    }
}
