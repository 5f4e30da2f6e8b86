using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// A mission of the campaign data played from the sector map: its play button's signal makes the mission's
    /// match on the server stand-in, which becomes the client's current match. A locked puzzle mission offers no start.
    /// </summary>
    [Collection("BattleCore")]
    public class CampaignTests
    {
        [Fact]
        public void TheOpenCampaignMissionIsPlayedInAMatchMadeOnTheServer()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToMenu();
                var campaign = menu.injectionBinder.GetInstance<ICampaignService>();
                string missionId = campaign.mainCampaign["campaign_1"].campaign_mission_ids[0];
                Assert.Equal(CampaignNodeViewState.Ready, campaign.GetCampaignSectionState("campaign_1"));
                Assert.NotEqual(CampaignNodeViewState.Locked, campaign.GetCampaignMissionState(missionId));

                menu.injectionBinder.GetInstance<EnterCampaignMatchSignal>().Dispatch(missionId);
                var current = menu.injectionBinder.GetInstance<ICurrentMatchService>();
                StartTests.Run(300, () => current.currentMatch != null);

                Assert.Equal(missionId, (string)server.store.matches[current.currentMatch.id]["match_template_id"]);
                Assert.Equal("map_1", current.currentMatch.map.id);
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
