using System;
using System.IO;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The player's account and the application's pauses, from the program's start: the name a new player gives
    /// (the name item of new-player.json, which SaveUserNameItemCommand keeps, updated as CreateUserNameMediator
    /// updates it), read back at the next start on the same device; a pause and resume of the application
    /// (OnApplicationPause, as the engine sends it to the boot scene's root), which run PauseApplicationCommand.
    /// </summary>
    [Collection("BattleCore")]
    public class AccountTests
    {
        [Fact]
        public void ANameGivenToTheNameItemIsReadBackAtTheNextStartAndAnEmptyOneIsRefused()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                string device = Path.Combine(Path.GetTempPath(), "ralveza-start-" + Guid.NewGuid().ToString("N"));
                ICrossContextInjectionBinder menu = StartTests.StartToMenu(device).injectionBinder;
                ItemVO nameItem = menu.GetInstance<IUserModel>().turboUserNameItem;
                Assert.Contains("name_turbo_username", nameItem.tag_ids);

                Assert.False(SubmitName(menu, nameItem, " ").ack);
                Assert.True(SubmitName(menu, nameItem, "Ralve ").ack);

                StartTests.EndProgram();
                Assert.Equal("Ralve", StartTests.StartToMenu(device).injectionBinder.GetInstance<IUserModel>().username);
                Assert.Single(server.store.players);
            }
        }

        /// <summary>What the name screen sends when its name is submitted (CreateUserNameMediator.OnValidateName).</summary>
        private static ItemResponseVO SubmitName(ICrossContextInjectionBinder menu, ItemVO nameItem, string name)
        {
            ItemResponseVO answer = null;
            UpdateItemRequestVO update = new UpdateItemRequestVO(nameItem.item_id, name.Trim());
            update.onSuccess = response => answer = response;
            update.onFailure = response => answer = response;
            menu.GetInstance<INetworkService>().ExecuteRequest(update);
            StartTests.Run(300, () => answer != null);
            return answer;
        }

        [Fact]
        public void APauseLowersTheFrameRateAndAResumeSetsThePlayersOne()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                StartTests.StartToMenu();
                GameObject main = UnityEngine.Object.FindObjectOfType<MainRoot>().gameObject;
                int frameRate = Application.targetFrameRate;

                main.SendMessage("OnApplicationPause", true, SendMessageOptions.RequireReceiver);
                Assert.Equal(30, Application.targetFrameRate);

                // The player's battery saving, which the resume applies.
                PlayerPrefs.SetInt(PlayerPrefsInt.GFX_BATTERY_SAVE.key, 1);
                main.SendMessage("OnApplicationPause", false, SendMessageOptions.RequireReceiver);
                PlayerLoop.Run(2);
                Assert.Equal(GameProperties.batterySaveFrameRate, Application.targetFrameRate);
                // The frames of the next tests last as long as before.
                Application.targetFrameRate = frameRate;
            }
        }
    }
}
