using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// An achievement of the game data claimed through the rewards service, over the server stand-in.
    /// </summary>
    [Collection("PlayerLoop")]
    public class AchievementTests
    {
        [Fact]
        public void AnAchievementIsClaimedOnceAndGivesItsRewardEntry()
        {
            using (var menu = new MenuScene())
            using (var server = new GameServer.Server(Path.Combine(PlayerLoop.resourcesPath, "Server"), "127.0.0.1", ServerNetwork.FreePort()))
            {
                server.Start();
                var achievements = (AchievementDataProvider)menu.Get<IAchievementDataProvider>();
                achievements.manifestFileData = new ServedData(server);
                achievements.Init();
                var rewards = (RewardsService)menu.Get<IRewardsService>();
                rewards.networkService = ServerNetwork.LogIn(server.baseUrl, "device-achiever");
                AchievementVO firstWin = rewards.AvailableAchievements().Single();
                ClaimAchievementResponseVO response = null;
                menu.Get<ClaimAchievementResponseSignal>().AddListener(vo => response = vo);

                string claimed = null;
                rewards.ClaimAchievement(firstWin.id).Then(id => claimed = id);
                Assert.Equal(firstWin.id, claimed);
                Assert.True(rewards.IsClaimedAchievement(firstWin));
                Assert.Equal(110, response.currency_balance.Single(c => c.template_id == CurrencyType.CURRENCY_HARD_ID).quantity);
                bool failed = false;
                rewards.ClaimAchievement(firstWin.id).Fail(e => failed = true);
                Assert.True(failed);
            }
        }
    }
}
