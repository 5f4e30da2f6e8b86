// The start: does the host's (Unity's) part and no more. It points the engine stand-in at Resources/ and at a data
// folder (.data/, beside them), starts the server stand-in on the address and port the settings name, fills the
// scene table with the scenes of GameScene (the boot scene "main": its root with MainRoot; "ui" and "match": their
// roots with their ContextViews; each with the blank objects that host/Scenes/<scene>.prefab names; the others empty), and runs frames until Application.Quit or the frame count given
// as the first argument. What happens is logged to the console.
using System;
using System.IO;
using UnityEngine;

namespace RalveZa.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
            string root = RepositoryRoot();
            PlayerLoop.resourcesPath = Path.Combine(root, "Resources");
            PlayerLoop.persistentDataPath = Path.Combine(root, ".data");

            using (GameServer.Server server = StartServer(Path.Combine(PlayerLoop.persistentDataPath, "server.json")))
            {
                RegisterScenes();
                int run = PlayerLoop.Run(frames);
                Console.WriteLine("Host: " + run + " frames run" + (run < frames ? ", the application quit" : ""));
            }
            return 0;
        }

        /// <summary>
        /// The server stand-in, serving Resources/Server, on the loopback address and first port that the client's
        /// settings name; it keeps its players in stateFile (null: in memory).
        /// </summary>
        public static GameServer.Server StartServer(string stateFile)
        {
            GameServer.Server server = new GameServer.Server(Path.Combine(PlayerLoop.resourcesPath, "Server"), GameProperties.serverHost, int.Parse(GameProperties.serverPorts[0].Trim()), stateFile);
            server.log = line => Console.WriteLine("[server] " + line);
            // A listener that could not start is closed, or its address stays taken in this process.
            try { server.Start(); } catch { server.Dispose(); throw; }
            Console.WriteLine("Host: server stand-in at " + server.baseUrl);
            return server;
        }

        /// <summary>The scene table; the first scene registered, the boot scene, is the one the player starts.</summary>
        public static void RegisterScenes()
        {
            PlayerLoop.RegisterScene(GameScene.MAIN.id, () => CreateScene(GameScene.MAIN.id));
            PlayerLoop.RegisterScene(GameScene.INTRO.id, () => { });
            PlayerLoop.RegisterScene(GameScene.EMPTY.id, () => { });
            PlayerLoop.RegisterScene(GameScene.UI.id, () => CreateScene(GameScene.UI.id));
            PlayerLoop.RegisterScene(GameScene.MATCH.id, () => CreateScene(GameScene.MATCH.id));
        }

        /// <summary>
        /// A scene's objects as a loaded scene holds them, blank: its root with its ContextView, the fields the scene
        /// sets and the objects that its code looks up, read from the scene's placeholder text (host/Scenes/name.prefab)
        /// by the engine stand-in, which gives their null fields blank objects and then activates the root.
        /// </summary>
        public static GameObject CreateScene(string name)
        {
            return Placeholders.CreateScene(name, File.ReadAllText(Path.Combine(RepositoryRoot(), "host", "Scenes", name + ".prefab")));
        }

        static string RepositoryRoot()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "RalveZa.sln"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }
    }
}
