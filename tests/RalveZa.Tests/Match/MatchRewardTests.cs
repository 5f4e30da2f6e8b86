using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// A PvP match the player made from the menu is completed by its opponent, who surrenders: the server gives the
    /// winner the first win's rewards of the match's mission, which reach the player's model through the
    /// notifications it polls (the experience and the level it brings, the reward the results screen waits for).
    /// </summary>
    [Collection("BattleCore")]
    public class MatchRewardTests
    {
        [Fact]
        public void AWonMatchsRewardAndExperienceReachThePlayerThroughTheNotifications()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                var menu = StartTests.StartToMenu();
                var opponent = ServerNetwork.LogIn(server.baseUrl, "device-opponent");
                var matches = menu.injectionBinder.GetInstance<IMatchService>();
                var user = menu.injectionBinder.GetInstance<IUserModel>();
                MatchVO created = null;
                matches.CreatePVPMatch(menu.injectionBinder.GetInstance<IMissionDataProvider>()["pvp_1"], opponent.login.turbo_user_id, match => created = match, error => Assert.Fail(error));
                StartTests.Run(300, () => created != null);

                opponent.ExecuteRequest(new CompleteMatchRequestVO(created.match_id, MatchServerState.COMPLETED_SURRENDER, user.id, true));
                menu.injectionBinder.GetInstance<INotificationService>().ForceNotificationPull();
                StartTests.Run(300, () => matches.matchRewardData != null);

                Assert.Contains(matches.matchRewardData.added, item => item.template_id == CurrencyType.CURRENCY_SOFT_ID && item.quantity == 50);
                Assert.Equal(150, user.xp);
                Assert.Equal(2, user.level);
            }
        }
    }
}
