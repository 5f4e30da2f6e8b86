using System;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The screens of the served UI prefab database, from the program's start, as a player's clicks reach them.
    /// </summary>
    [Collection("BattleCore")]
    public class ScreenTests
    {
        [Fact]
        public void HomeOpensAfterTheStartAndItsBattlesButtonOpensTheBattlesMenuFromWhichBackReturnsHome()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                INavigationService navigation = StartTests.StartToHome().injectionBinder.GetInstance<INavigationService>();
                StartTests.Run(600, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                Assert.NotNull(navigation.GetTopViewMeta().view.GetComponent<HQMenuMediator>());

                UICamera.Notify(GameObject.Find("home/Battles"), "OnClick", null);
                StartTests.Run(100, () => navigation.IsViewOnTop(ViewId.BATTLESMENU));
                Assert.True(navigation.IsViewOnTop(ViewId.BATTLESMENU));
                Assert.NotNull(navigation.GetTopViewMeta().view.GetComponent<BattlesMenuMediator>());

                UICamera.Notify(GameObject.Find("info_bar/BackButton"), "OnClick", null);
                StartTests.Run(100, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                Assert.True(navigation.IsViewOnTop(ViewId.HEADQUARTERS));
            }
        }
    }
}
