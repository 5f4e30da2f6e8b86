// Stand-in of the Unity engine (not rebuilt): the player loop, and the host's side of the engine.
// A host points the engine at its folders, fills the scene table, and runs frames:
//   PlayerLoop.resourcesPath = ".../Resources";       // what Resources.Load reads (default: the repository's Resources/)
//   PlayerLoop.persistentDataPath = ".../data";       // Application.persistentDataPath, where PlayerPrefs are kept
//   PlayerLoop.fixedTimeStep = true;                  // tests: frames of game time only, web transfers end between frames
//   PlayerLoop.RegisterScene("Boot", () => new GameObject("Root").AddComponent<MainRoot>());
//   PlayerLoop.Run(600);                              // frames until Application.Quit or the count; returns frames run
// The first Run starts the player: [RuntimeInitializeOnLoadMethod] methods, and the first registered scene.
// A frame: Time, finished web requests and loads, Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate,
// end-of-frame coroutines, then the Destroys and scene load the frame asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static string resources, persistent;

        public static string resourcesPath
        {
            get { return resources ?? (resources = FindRepositoryResources()); }
            set { resources = value; }
        }

        public static string persistentDataPath
        {
            get
            {
                if (persistent == null) persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RalveZa");
                Directory.CreateDirectory(persistent);
                return persistent;
            }
            set { persistent = value; }
        }

        // When true, each frame lasts 1/frame rate of game time and none of real time, and web transfers under way
        // end before the next frame (up to 10 s): runs are the same each time (tests). Else frames keep real time.
        public static bool fixedTimeStep { get; set; }

        // The scene table: a scene's name and what builds its root GameObjects.
        public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }

        public static int Run(int maxFrames)
        {
            if (!started) StartUp();
            quitRequested = false;
            int frames = 0;
            while (frames < maxFrames && !quitRequested)
            {
                float started = Time.realtimeSinceStartup;
                Frame();
                frames++;
                if (!fixedTimeStep)
                {
                    float wait = FrameLength - (Time.realtimeSinceStartup - started);
                    if (wait > 0f) Thread.Sleep((int)(wait * 1000f));
                }
            }
            return frames;
        }

        static bool started;

        // As a player starts: the BeforeSceneLoad initializers, the first scene of the table, then the other initializers.
        static void StartUp()
        {
            started = true;
            RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
            SceneManager.LoadFirst();
            RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static void RunInitializers(RuntimeInitializeLoadType when)
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null)
                foreach (AssemblyName name in entry.GetReferencedAssemblies())
                    try { Assembly.Load(name); } catch (Exception) { }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")))
                foreach (Type t in a.GetTypes())
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        RuntimeInitializeOnLoadMethodAttribute attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attr != null && attr.loadType == when && m.GetParameters().Length == 0) Messages.Invoke(null, m, null);
                    }
        }

        static float FrameLength { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); } }

        internal static bool quitRequested;

        static string FindRepositoryResources()
        {
            for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && File.Exists(Path.Combine(d.FullName, "RalveZa.sln")))
                    return Path.Combine(d.FullName, "Resources");
            return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
        }

        // ---- the frame ----

        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Behaviour> toStart = new List<Behaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static float lastFrameTime = -1f, fixedTime;

        static void Frame()
        {
            AdvanceTime();
            if (fixedTimeStep) WebTransfer.WaitForAll(TimeSpan.FromSeconds(10));
            foreach (AsyncOperation op in operations.ToArray()) op.Poll();
            operations.RemoveAll(op => op.isDone);
            RunStarts();
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f; fixedTime -= Time.fixedDeltaTime)
                Call("FixedUpdate");
            Call("Update");
            RunTimers();
            Coroutines.ResumeWaiting();
            Call("LateUpdate");
            Coroutines.ResumeEndOfFrame();
            DestroyPending();
            SceneManager.LoadPending();
        }

        static void AdvanceTime()
        {
            float now = Time.realtimeSinceStartup;
            float dt = fixedTimeStep || lastFrameTime < 0f ? FrameLength : Math.Min(now - lastFrameTime, 1f / 3f);
            lastFrameTime = now;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
        }

        internal static void Register(Behaviour b) { behaviours.Add(b); }
        internal static void Unregister(Behaviour b) { behaviours.Remove(b); toStart.Remove(b); }
        internal static void ScheduleStart(Behaviour b) { if (!toStart.Contains(b)) toStart.Add(b); }

        static void RunStarts()
        {
            for (int round = 0; round < 100 && toStart.Count > 0; round++)
            {
                bool any = false;
                foreach (Behaviour b in toStart.ToArray())
                {
                    if (b.destroyed) { toStart.Remove(b); continue; }
                    if (!b.isActiveAndEnabled) continue;
                    toStart.Remove(b);
                    b.started = true;
                    any = true;
                    Messages.Call(b, "Start");
                }
                if (!any) break;
            }
        }

        static void Call(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled && Messages.Has(b.GetType(), message)) Messages.Call(b, message);
        }

        internal static void DestroyAtEndOfFrame(Object obj) { toDestroy.Add(obj); }

        static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in batch) o.DestroyNow();
            }
        }

        // Destroys every root object of the scene, now (scene change).
        internal static void DestroyScene(Func<GameObject, bool> which)
        {
            foreach (GameObject go in GameObject.sceneObjects.Where(g => g.transform.parent == null && which(g)).ToArray()) go.DestroyNow();
        }

        // ---- Invoke and delayed actions ----

        sealed class Timer
        {
            public float time;
            public float rate;
            public MonoBehaviour owner;
            public string method;
            public Action action;
        }

        internal static void Schedule(float delay, Action action) { timers.Add(new Timer { time = Time.time + delay, rate = -1f, action = action }); }

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            timers.Add(new Timer { time = Time.time + delay, rate = rate, owner = owner, method = method });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return timers.Any(t => t.owner == (object)owner && t.method == method);
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (t.time > Time.time || !timers.Contains(t)) continue;
                if (t.rate > 0f) t.time += t.rate; else timers.Remove(t);
                if (t.action != null) { t.action(); continue; }
                if (t.owner.destroyed) { timers.Remove(t); continue; }
                System.Reflection.MethodInfo m = Messages.Find(t.owner.GetType(), t.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                else Messages.Invoke(t.owner, m, null);
            }
        }
    }
}
