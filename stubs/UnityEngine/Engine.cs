// Stand-in for the Unity engine's run time: the object registry, the life cycle messages, the frame
// loop (one frame is 1/60 s of real time), Time, destruction, scene loading and Resources.
// Engine.Start and Engine.Frames are the entry points the host and the tests drive the game through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Marks a static method that builds the scene of that name (what Unity keeps in a scene file).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SceneAttribute : Attribute
    {
        public readonly string Name;
        public SceneAttribute(string name) { Name = name; }
    }

    /// <summary>Marks a static method that builds the asset found at that Resources path.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class AssetAttribute : Attribute
    {
        public readonly string Path;
        public AssetAttribute(string path) { Path = path; }
    }

    public static class Time
    {
        internal static bool inFixedStep;
        internal static float frameDelta;
        public static float time { get; internal set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// In this stub realtimeSinceStartup is the frame clock, which moves forward by 1/60 s per
        /// Engine frame and stands still within a frame. In Unity it is wall-clock time since
        /// launch, so it keeps moving during a frame.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Engine
    {
        public const float FrameSeconds = 1f / 60f;
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<GameObject> pending = new List<GameObject>();
        static readonly List<(Object target, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, object> assets = new Dictionary<string, object>();
        static readonly List<Assembly> assemblies = new List<Assembly>();
        static int assetDepth, loadingDepth;
        static string sceneToLoad;
        static bool initialized;
        public static string ActiveScene { get; private set; } = "";

        internal static bool BuildingAsset => assetDepth > 0;

        /// <summary>Loads the scene at once, as the app's launch does; a later call loads it again within the same
        /// app's lifetime (objects kept across loads stay). The [RuntimeInitializeOnLoadMethod] methods run once per
        /// process, around the first load.</summary>
        public static void Start(Assembly game, string scene = "Main")
        {
            if (!assemblies.Contains(game)) assemblies.Add(game);
            foreach (var go in objects.ToArray()) if (go.transform.parent == null && !go.isAsset && !go.keepOnLoad) DestroyNow(go);
            doomed.Clear();
            sceneToLoad = null;
            Time.timeScale = 1f;
            Input.Reset();
            bool first = !initialized;
            initialized = true;
            if (first) RunInitializers(m => m != RuntimeInitializeLoadType.AfterSceneLoad);
            BuildScene(scene);
            if (first) RunInitializers(m => m == RuntimeInitializeLoadType.AfterSceneLoad);
        }

        /// <summary>Runs n frames of the game loop.</summary>
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Seconds(float seconds) => Frames(Mathf.CeilToInt(seconds / FrameSeconds - 0.0001f));

        /// <summary>Sends OnApplicationPause to every behaviour, as Unity does when the app is suspended or resumed.</summary>
        public static void Pause(bool paused) { foreach (var mb in Live()) Invoke(mb, "OnApplicationPause", paused); }
        internal static void Quit() { foreach (var mb in Live()) Invoke(mb, "OnApplicationQuit"); }

        static void RunInitializers(Func<RuntimeInitializeLoadType, bool> which)
        {
            var found = Marked<RuntimeInitializeOnLoadMethodAttribute>().Where(m => which(m.attr.loadType)).OrderBy(m => m.attr.loadType);
            foreach (var (method, _) in found.ToList()) method.Invoke(null, null);
        }

        static IEnumerable<(MethodInfo method, T attr)> Marked<T>() where T : Attribute =>
            from a in assemblies from t in a.GetTypes()
            from m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            from T attr in m.GetCustomAttributes(typeof(T), false)
            select (m, attr);

        internal static void RequestScene(string name) => sceneToLoad = name;

        static void BuildScene(string name)
        {
            var builder = Marked<SceneAttribute>().FirstOrDefault(m => m.attr.Name == name).method
                ?? throw new ArgumentException("No scene named " + name);
            ActiveScene = name;
            loadingDepth++;
            try { builder.Invoke(null, null); }
            finally { EndLoading(); }
        }

        internal static object LoadAsset(string path, Type type)
        {
            path = path.Replace('\\', '/');
            if (!assets.TryGetValue(path, out var asset))
            {
                var maker = Marked<AssetAttribute>().FirstOrDefault(m => m.attr.Path == path).method;
                if (maker != null)
                {
                    assetDepth++;
                    try { asset = maker.Invoke(null, null); }
                    finally { assetDepth--; }
                }
                else
                {
                    var dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", System.IO.Path.GetDirectoryName(path) ?? "");
                    var file = Directory.Exists(dir) ? Directory.GetFiles(dir, System.IO.Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                    // In this stub, any file whose name matches becomes a TextAsset holding the
                    // file's text, whatever its extension. Unity imports images, audio and similar
                    // files as their own asset types rather than as text.
                    if (file != null) asset = new TextAsset(File.ReadAllText(file)) { name = System.IO.Path.GetFileName(path) };
                }
                assets[path] = asset;
            }
            return asset != null && (type == null || type.IsInstanceOfType(asset)) ? asset : null;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (loadingDepth > 0 && !go.isAsset) pending.Add(go);
        }
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.isAsset).ToArray();
        static IEnumerable<MonoBehaviour> Live() => behaviours.Where(b => !b.destroyed && b.awoken && b.isActiveAndEnabled).ToArray();

        internal static void BeginLoading() => loadingDepth++;
        internal static void EndLoading()
        {
            if (--loadingDepth > 0) return;
            var list = pending.ToArray();
            pending.Clear();
            foreach (var go in list)
                if (go.activeInHierarchy)
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) Awaken(mb);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (loadingDepth == 0 && c.go.activeInHierarchy) Awaken(mb);
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Invoke(mb, "Awake");
            if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy) Invoke(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (loadingDepth > 0 || go.isAsset || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now == was) return;
            void Walk(Transform t)
            {
                foreach (var mb in t.go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (now) { if (!mb.awoken) Awaken(mb); else if (mb.enabledFlag) Invoke(mb, "OnEnable"); }
                    else
                    {
                        if (mb.awoken && mb.enabledFlag) Invoke(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
                foreach (var child in t.children.ToArray()) if (child.go.activeSelfFlag) Walk(child);
            }
            Walk(go.transform);
        }

        internal static void ScheduleDestroy(Object o, float delay) => doomed.Add((o, Time.time + delay));

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject go:
                    foreach (var child in go.transform.children.ToArray()) DestroyNow(child.go);
                    bool active = go.activeInHierarchy;
                    foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
                    go.transform.parentTransform?.children.Remove(go.transform);
                    go.destroyed = true;
                    objects.Remove(go);
                    break;
                case Transform t: DestroyNow(t.go); break;
                case Component c: DestroyComponent(c, c.go.activeInHierarchy); c.go.components.Remove(c); break;
                default: o.destroyed = true; Invoke(o, "OnDisable"); Invoke(o, "OnDestroy"); break;
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && active && mb.enabledFlag) Invoke(mb, "OnDisable");
                mb.StopAllCoroutines();
                if (mb.awoken) Invoke(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        static void Frame()
        {
            Time.frameCount++;
            // Every frame here counts exactly FrameSeconds of unscaled time. Unity measures the
            // real time the last frame took, so its deltaTime and unscaledDeltaTime vary from
            // frame to frame.
            Time.unscaledDeltaTime = FrameSeconds;
            Time.unscaledTime += FrameSeconds;
            Time.frameDelta = FrameSeconds * Time.timeScale;
            Time.time += Time.frameDelta;
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    foreach (var mb in Live()) Invoke(mb, "FixedUpdate");
                    Physics.Step();
                    foreach (var mb in Live()) mb.StepCoroutines("fixed");
                }
                finally { Time.inFixedStep = false; }
            }
            foreach (var mb in Live())
            {
                if (mb.destroyed || !mb.isActiveAndEnabled) continue;
                if (!mb.started) { mb.started = true; Invoke(mb, "Start"); }
                Invoke(mb, "Update");
            }
            foreach (var mb in behaviours.Where(b => !b.destroyed && b.go.activeInHierarchy).ToArray()) { mb.RunInvokes(); mb.StepCoroutines("update"); }
            foreach (var mb in Live()) Invoke(mb, "LateUpdate");
            foreach (var mb in behaviours.Where(b => !b.destroyed && b.go.activeInHierarchy).ToArray()) mb.StepCoroutines("end");
            foreach (var d in doomed.ToArray())
                if (Time.time >= d.at) { doomed.Remove(d); DestroyNow(d.target); }
            if (sceneToLoad != null)
            {
                var name = sceneToLoad;
                sceneToLoad = null;
                foreach (var go in objects.ToArray())
                    if (go.transform.parent == null && !go.isAsset && !go.keepOnLoad) DestroyNow(go);
                BuildScene(name);
            }
            Input.EndFrame();
        }

        static void RunStarts()
        {
            foreach (var mb in Live())
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; Invoke(mb, "Start"); }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                m = t.GetMethod(name, Flags | BindingFlags.DeclaredOnly);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a Unity message on the target if its class has it; a coroutine is started; an exception is logged.</summary>
        public static void Invoke(object target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                // In this stub, any message that returns an IEnumerator starts a coroutine, Awake
                // included. In Unity, Awake cannot act as a coroutine.
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => (Object)Engine.LoadAsset(path, null);
        public static Object Load(string path, Type type) => (Object)Engine.LoadAsset(path, type);
        public static T Load<T>(string path) where T : Object => (T)Engine.LoadAsset(path, typeof(T));
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }
    public static class SceneManager
    {
        /// <summary>
        /// In this stub, a name that no [Scene] method builds makes the end of the next frame
        /// destroy the current scene's root objects first. BuildScene then throws ArgumentException
        /// out of Engine.Frames. Unity instead logs an error and leaves the current scene loaded.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}
