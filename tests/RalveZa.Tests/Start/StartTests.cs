using System;
using System.IO;
using System.Net;
using System.Threading;
using RalveZa.Host;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The start as the host makes it (host/Program.cs): the server stand-in on the settings' address, the scene
    /// table, the boot scene's MainRoot; then frames of the player loop, through StartSignal, the config and data
    /// loads and the login the server answers, into the menu scene's context, from which a mission's match is
    /// created on the server and made the client's current match, on its map from the served data.
    /// </summary>
    [Collection("BattleCore")]
    public class StartTests
    {
        [Fact]
        public void TheStartLogsInThroughTheServerReachesTheMenuFromWhichAMissionMatchIsMade()
        {
            using (GameServer.Server server = StartServer())
            {
                UISceneContext menu = StartToMenu();

                Assert.Single(server.store.players);
                Assert.NotNull(menu.injectionBinder.GetInstance<IUnitTraitService>());
                Assert.Contains("campaign_1", menu.injectionBinder.GetInstance<ICampaignService>().mainCampaign.Keys);

                MatchVO started = null;
                menu.injectionBinder.GetInstance<IMatchService>().CreateMissionMatch("mission_1", true).Then(match => started = match);
                Run(300, () => started != null);

                Assert.Contains(started.match_id, server.store.matches.Keys);
                MatchModel current = menu.injectionBinder.GetInstance<ICurrentMatchService>().currentMatch;
                Assert.Equal(started.match_id, current.id);
                Assert.Equal("map_1", current.map.id);

                // A bundle that the device lacks, asked for once the server is gone: its load fails, rather than asking
                // the server again without end.
                server.Dispose();
                Exception failed = null;
                menu.injectionBinder.GetInstance<BundlePipeline.IRuntimeBundleStorage>()
                    .LoadAssetBundle(new BundlePipeline.RuntimeManifestBundle { guid = "absent", name = "absent", assetType = "texture" })
                    .Fail(e => failed = e);
                Run(300, () => failed != null);
                Assert.NotNull(failed);
            }
        }

        /// <summary>
        /// The program started as the host starts it, run into the menu scene's context; on a new device unless the
        /// data folder of an earlier start is given. A new player's first start asks for the privacy consent (the boot
        /// scene's GDPR popup): the player answers it as given, else accepts it through its button.
        /// </summary>
        internal static UISceneContext StartToMenu(string persistentDataPath = null, Action<GDPRView> consent = null)
        {
            PlayerLoop.fixedTimeStep = true;
            PlayerLoop.persistentDataPath = persistentDataPath ?? NewDevice();
            Context.firstContext = null;
            GameProperties.Load();
            UISceneRoot before = UISceneRoot.instance;
            Program.RegisterScenes();
            // The boot scene, as the player starts (another test may have started the player loop already).
            SceneManager.LoadScene(GameScene.MAIN.id, LoadSceneMode.Additive);
            Func<bool> started = () => UISceneRoot.instance != before && UISceneRoot.instance.context != null;
            GDPRView asked = null;
            Run(1500, () => started() || ((asked = UnityEngine.Object.FindObjectOfType<GDPRView>()) != null && asked.contents.activeSelf));
            if (!started())
            {
                (consent ?? (view => UICamera.Notify(view.confirmButton.gameObject, "OnClick", null)))(asked);
                Run(1500, started);
            }
            Assert.NotSame(before, UISceneRoot.instance);
            return Assert.IsType<UISceneContext>(UISceneRoot.instance.context);
        }

        /// <summary>
        /// A player past the tutorials, whose start shows home: a new one is given their keycards (the inventory's
        /// calls that the tutorial's scripts make), then the program is started again on the same device.
        /// </summary>
        internal static UISceneContext StartToHome(string persistentDataPath = null)
        {
            persistentDataPath = persistentDataPath ?? NewDevice();
            int granted = 0;
            IInventoryService inventory = StartToMenu(persistentDataPath).injectionBinder.GetInstance<IInventoryService>();
            foreach (string keycard in new[] { "ftue_complete", "tutorials_complete" }) inventory.AddKeycard(keycard).Then(done => granted++);
            Run(300, () => granted == 2);
            EndProgram();
            return StartToMenu(persistentDataPath);
        }

        /// <summary>
        /// The program an earlier test started goes, as a player quitting it: left running, its services would go
        /// on polling the next test's server with their session, or a closed port, retrying without end.
        /// </summary>
        internal static void EndProgram()
        {
            foreach (ContextView view in UnityEngine.Object.FindObjectsOfType<ContextView>()) UnityEngine.Object.DestroyImmediate(view.gameObject);
            // The runner of the services' coroutines (CoroutineUtil) outlives the scenes.
            GameObject runner = GameObject.Find("CoroutineUtil");
            if (runner != null) UnityEngine.Object.DestroyImmediate(runner);
        }

        /// <summary>The data folder of a new device.</summary>
        internal static string NewDevice()
        {
            return Path.Combine(Path.GetTempPath(), "ralveza-start-" + Guid.NewGuid().ToString("N"));
        }

        internal static void Run(int frames, Func<bool> until)
        {
            for (int frame = 0; frame < frames && !until(); frame += 10) PlayerLoop.Run(10);
        }

        // The settings' port may be held a moment by another run of the program on this machine.
        internal static GameServer.Server StartServer()
        {
            EndProgram();
            // The settings as the program reads them (another test may have loaded others).
            GameProperties.Load();
            for (int attempt = 0; ; attempt++)
            {
                try { return Program.StartServer(null); }
                catch (HttpListenerException) when (attempt < 60) { Thread.Sleep(1000); }
            }
        }
    }
}
