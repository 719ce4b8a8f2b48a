// A stand-in of Unity's engine, written for this project. Unity itself can't run here, so this
// folder holds plain versions of the engine types the game's scripts use, each doing the plain
// work Unity does for them. Engine is the host side: one call, Step, runs a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static Dictionary<int, Object> idToObject = new Dictionary<int, Object>();
        internal static List<GameObject> gameObjects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static bool loading;

        internal class Invocation
        {
            public readonly MonoBehaviour target;
            public readonly string method;
            public float due;
            public readonly float repeat;
            public bool cancelled;

            public Invocation(MonoBehaviour target, string method, float due, float repeat)
            {
                this.target = target;
                this.method = method;
                this.due = due;
                this.repeat = repeat;
            }
        }

        // Throws everything away, as a fresh start of the player would.
        public static void Reset()
        {
            idToObject.Clear();
            gameObjects.Clear();
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            loading = false;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            SceneManager.Reset();
            Physics.Reset();
        }

        // One frame: input edges, time, Start, Update, due invokes, coroutines, animation events,
        // movement, triggers, then destroys and a pending scene load.
        public static void Step(float seconds)
        {
            Input.NextFrame();
            Time.Advance(seconds);

            foreach (MonoBehaviour mb in behaviours.ToList()) Start(mb);
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                // Only Update is sent each frame; this stub never sends FixedUpdate or LateUpdate,
                // which Unity calls on its fixed physics steps and after all Updates.
                if (mb.started && Runs(mb)) Send(mb, "Update");
            }

            foreach (Invocation call in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
            {
                if (call.cancelled) continue;
                if (call.repeat >= 0) call.due += Math.Max(call.repeat, 0.0001f);
                else invokes.Remove(call);
                if (call.target == null) { invokes.Remove(call); continue; }
                Send(call.target, call.method);
            }

            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.Dead || !coroutine.Waiting && !coroutine.Step()) coroutines.Remove(coroutine);
            }

            foreach (Component c in LiveComponents().ToList())
            {
                // A Rigidbody moves by its velocity alone, once per frame and with no gravity,
                // unlike Unity's physics, which adds gravity to bodies that use it.
                if (c is ClipPlayer player) player.Advance(Time.deltaTime);
                else if (c is AI.NavMeshAgent agent) agent.Move(Time.deltaTime);
                else if (c is Rigidbody body) body.transform.position += body.velocity * Time.deltaTime;
            }

            Physics.UpdateTriggers();
            DestroyPending();
            SceneManager.LoadPending();
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        // Start, once, before a script's first Update or physics message.
        internal static void Start(MonoBehaviour mb)
        {
            if (mb.started || !mb.awoken || !Runs(mb)) return;
            mb.started = true;
            Send(mb, "Start");
        }

        internal static IEnumerable<GameObject> LiveObjects() => gameObjects.Where(g => !g.destroyed && g.activeInHierarchy);
        internal static IEnumerable<Component> LiveComponents() => LiveObjects().SelectMany(g => g.components).Where(c => !c.destroyed);

        // Awake and OnEnable for a component whose object is now active.
        internal static void Wake(Component c)
        {
            if (loading || c.destroyed) return;
            bool first = !c.awoken;
            c.awoken = true;
            if (!(c is MonoBehaviour mb)) { if (first) c.EngineAwake(); return; }
            if (first) Send(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        // Wakes every component under root that is active and not yet awake, root first.
        internal static void Awaken(GameObject root)
        {
            foreach (Transform t in root.transform.Subtree().ToList())
            {
                foreach (Component c in t.gameObject.components.ToList())
                {
                    if (t.gameObject.activeInHierarchy && !c.awoken) Wake(c);
                }
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            return methods[(type, name)] = found;
        }

        // Calls a message by name, as Unity does; exceptions are logged and the frame goes on.
        internal static void Send(MonoBehaviour target, string message, object argument = null)
        {
            MethodInfo method = Method(target.GetType(), message);
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Report(target, message, e.InnerException);
            }
        }

        internal static void Report(Object target, string message, Exception e)
        {
            Console.Error.WriteLine("Exception in " + target?.GetType().Name + "." + message + ": " + e);
        }

        /// <summary>
        /// Neither OnDisable nor OnDestroy is sent to any object destroyed here or in DestroyNow,
        /// unlike Unity, which calls both on the scripts it destroys.
        /// </summary>
        internal static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (obj is GameObject g) DestroyNow(g);
                else if (obj is Component c && c.go != null)
                {
                    c.go.components.Remove(c);
                    c.destroyed = true;
                }
                else obj.destroyed = true;
            }
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.target.destroyed);
            coroutines.RemoveAll(c => c.Dead);
        }

        internal static void DestroyNow(GameObject root)
        {
            if (root.destroyed) return;
            var subtree = root.transform.Subtree().ToList();
            root.transform.SetParent(null, true);
            foreach (Transform t in subtree)
            {
                t.gameObject.destroyed = true;
                foreach (Component c in t.gameObject.components) c.destroyed = true;
                gameObjects.Remove(t.gameObject);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float seconds)
        {
            // The frame time is not capped here; Unity limits deltaTime by Time.maximumDeltaTime,
            // so one long frame cannot make a huge step there.
            deltaTime = seconds * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = time = timeSinceLevelLoad = 0;
            timeScale = 1;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        // The stand-in runs as the editor does; the host may set it to run as a release build.
        public static bool isDebugBuild = true;
    }

    public static class Application
    {
        static string persistent;

        public static string dataPath => System.IO.Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        // The host may point it elsewhere (tests use a temp folder).
        public static string persistentDataPath
        {
            get
            {
                persistent ??= System.IO.Path.Combine(AppContext.BaseDirectory, "persistent");
                System.IO.Directory.CreateDirectory(persistent);
                return persistent;
            }
            set { persistent = value; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static string[] buildList = new string[0];
        static Scene active;
        static string pending;

        // Host side: the scenes in build order, as Unity's build settings list them.
        public static void SetBuildList(params string[] scenes) => buildList = scenes;

        // Host side: the host builds each scene's objects when this fires.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => pending = sceneName;
        /// <summary>
        /// An index outside the build list throws IndexOutOfRangeException at this call; in Unity
        /// an invalid index logs an error and no scene loads.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => pending = buildList[sceneBuildIndex];

        internal static void Reset()
        {
            pending = null;
            active = default;
            sceneLoaded = null;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            foreach (GameObject g in Engine.gameObjects.Where(g => g.transform.parent == null && !g.kept).ToList()) Engine.DestroyNow(g);
            Engine.DestroyPending();
            // A name missing from the build list still loads here, with buildIndex -1 from
            // Array.IndexOf; Unity refuses a scene that is not in the build settings and logs an
            // error.
            active = new Scene { name = sceneName, buildIndex = Array.IndexOf(buildList, sceneName) };
            Time.timeSinceLevelLoad = 0;

            Engine.loading = true;
            // sceneLoaded fires before any new object gets Awake or OnEnable, since loading holds
            // back Wake until Awaken runs below; in Unity a loaded scene's Awake and OnEnable
            // calls come before sceneLoaded and Start after it.
            try { sceneLoaded?.Invoke(active, LoadSceneMode.Single); }
            finally { Engine.loading = false; }

            foreach (GameObject g in Engine.gameObjects.Where(g => g.transform.parent == null).ToList()) Engine.Awaken(g);
            Engine.DestroyPending();
        }
    }
}
