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

                // A restart notification that stays on the server brings its native popup once, not at each poll.
                int popups = UnityEngine.Object.FindObjectsOfType<AndroidMessage>().Length;
                server.store.players[user.id].AddItem(new[] { ItemType.NOTIFICATION.id, ItemType.CLIENT_RESTART.id }, 1, "", null);
                for (int poll = 0; poll < 2; poll++)
                {
                    menu.injectionBinder.GetInstance<INotificationService>().ForceNotificationPull();
                    StartTests.Run(100, () => false);
                }
                Assert.Equal(popups + 1, UnityEngine.Object.FindObjectsOfType<AndroidMessage>().Length);
            }
        }
    }
}
