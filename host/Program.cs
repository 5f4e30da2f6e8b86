// The start: does the host's (Unity's) part and no more. It points the engine stand-in at Resources/ and at a data
// folder (.data/, beside them), starts the server stand-in on the address and port the settings name, fills the
// scene table with the scenes of GameScene (the boot scene "main": its root with MainRoot; "ui" and "match": their
// roots with their ContextViews; the others empty), and runs frames until Application.Quit or the frame count given
// as the first argument. What happens is logged to the console.
using System;
using System.IO;
using System.Reflection;
using strange.extensions.context.impl;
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
            PlayerLoop.RegisterScene(GameScene.MAIN.id, () => CreateRoot<MainRoot>(null));
            PlayerLoop.RegisterScene(GameScene.INTRO.id, () => { });
            PlayerLoop.RegisterScene(GameScene.EMPTY.id, () => { });
            PlayerLoop.RegisterScene(GameScene.UI.id, () => CreateRoot<UISceneRoot>(null));
            PlayerLoop.RegisterScene(GameScene.MATCH.id, () => CreateRoot<MatchSceneRoot>(GameScene.MATCH._contextView));
        }

        /// <summary>
        /// A scene's root as a loaded scene holds it: its ContextView, whose fields that the scene sets (the
        /// components and objects it refers to) are set to blank ones on children named after the fields; the root
        /// is made inactive and activated once it stands, so that Awake comes after, as when Unity loads a scene.
        /// </summary>
        public static T CreateRoot<T>(string tag) where T : ContextView
        {
            GameObject root = new GameObject(typeof(T).Name);
            if (tag != null) root.tag = tag;
            root.SetActive(false);
            T view = root.AddComponent<T>();
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                bool component = typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract;
                if (!component && field.FieldType != typeof(GameObject)) continue;
                GameObject child = new GameObject(field.Name);
                child.transform.SetParent(root.transform);
                field.SetValue(view, !component ? (object)child : field.FieldType == typeof(Transform) ? child.transform : child.AddComponent(field.FieldType));
            }
            root.SetActive(true);
            return view;
        }

        static string RepositoryRoot()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "RalveZa.sln"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }
    }
}
