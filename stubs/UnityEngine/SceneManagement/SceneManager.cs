// Stand-in of the Unity engine (not rebuilt): UnityEngine.SceneManagement. A scene is what the host
// registered for its name (PlayerLoop.RegisterScene): loading it builds its root GameObjects; a single
// load first destroys every root object not kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();

        static string firstScene;

        internal static void Register(string name, Action build)
        {
            if (firstScene == null) firstScene = name;
            scenes[name] = build;
        }

        // The player's start: the first scene of the table, beside anything the host already made.
        internal static void LoadFirst() { if (firstScene != null) Load(firstScene, LoadSceneMode.Additive); }

        // Loads at the end of the frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode)); }

        // Loads in the next frame; the operation is done once the scene's objects stand.
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            SceneLoad op = new SceneLoad(sceneName, mode);
            op.Begin();
            return op;
        }

        internal static void LoadPending()
        {
            KeyValuePair<string, LoadSceneMode>[] loads = pending.ToArray();
            pending.Clear();
            foreach (KeyValuePair<string, LoadSceneMode> load in loads) Load(load.Key, load.Value);
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            Action build;
            if (sceneName == null || !scenes.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                PlayerLoop.DestroyScene(go => !go.keepOnLoad);
                Time.levelLoadTime = Time.time;
            }
            build();
        }

        sealed class SceneLoad : AsyncOperation
        {
            readonly string sceneName;
            readonly LoadSceneMode mode;

            public SceneLoad(string sceneName, LoadSceneMode mode) { this.sceneName = sceneName; this.mode = mode; }

            internal override void Poll()
            {
                if (!allowSceneActivation) return;
                Load(sceneName, mode);
                isDone = true;
            }
        }
    }
}
