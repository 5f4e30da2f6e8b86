using System;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The player's account and the application, from the program's start: the privacy consent a new player's first
    /// start asks (the boot scene's GDPR popup), kept for the next start, also when the server has forgotten the
    /// device's session; the Android back on home, which quits through the native dialog's YES; a pause and resume of
    /// the application (OnApplicationPause, as the engine sends it to the boot scene's root), which run
    /// PauseApplicationCommand. The user name is given at the tutorial's end (TutorialTests).
    /// </summary>
    [Collection("BattleCore")]
    public class AccountTests
    {
        private static void Tap(BasicButtonView button)
        {
            UICamera.Notify(button.gameObject, "OnClick", null);
            PlayerLoop.Run(10);
        }

        [Fact]
        public void TheFirstStartAsksThePrivacyConsentWhichIsKeptSoThatAStartWithAForgottenSessionGoesOnWithoutIt()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                string device = StartTests.NewDevice();
                GDPRView asked = null;
                StartTests.StartToMenu(device, view =>
                {
                    asked = view;
                    Tap(view.declineButton);
                    Assert.True(view.declinePage.activeSelf);
                    Tap(view.returnButton);
                    Assert.True(view.disclaimerPage.activeSelf && !view.declinePage.activeSelf);
                    Tap(view.confirmButton);
                });
                Assert.False(asked.contents.activeSelf);

                // The server forgets the device's session: the next start logs in again, as the same player.
                StartTests.EndProgram();
                server.store.sessions.Clear();
                StartTests.StartToMenu(device, view => Assert.Fail("The consent is asked again"));
                Assert.Single(server.store.players);
            }
        }

        [Fact]
        public void TheAndroidBackOnHomeAsksToQuitWhichItDoesOnlyOnYes()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                ICrossContextInjectionBinder menu = StartTests.StartToHome().injectionBinder;
                StartTests.Run(600, () => menu.GetInstance<INavigationService>().IsViewOnTop(ViewId.HEADQUARTERS));
                foreach (int button in new[] { 1, 0 })
                {
                    // The back key, as the input service reads it.
                    menu.GetInstance<BackButtonClickedSignal>().Dispatch(BackButtonClickedCommand.EBackButtonType.Android);
                    PlayerLoop.Run(2);
                    AndroidDialog dialog = UnityEngine.Object.FindObjectOfType<AndroidDialog>();
                    Assert.Equal(new[] { "Quit the game?", "Yes", "No" }, new[] { dialog.title, dialog.buttons[0], dialog.buttons[1] });
                    dialog.Tap(button);
                    // NO leaves the program running; YES ends the player loop.
                    Assert.Equal(button == 1, PlayerLoop.Run(10) == 10);
                }
            }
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
