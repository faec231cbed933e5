// Stands in for the Unity player itself: the frame loop, scene and prefab registries, input injection and the log (not a Unity API).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    /// <summary>A field value that Instantiate clones itself, remapping the object references it holds.</summary>
    public interface ICloneRemappable
    {
        object CloneRemapped(Func<UnityEngine.Object, UnityEngine.Object> remap);
    }

    public static class Host
    {
        public static readonly List<string> Log = new List<string>();
        /// <summary>Exceptions thrown by scripts (and engine errors) that the player logged and survived.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Unscaled seconds per frame.</summary>
        public static float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<GameObject> s_built = new List<GameObject>();
        internal static int s_buildDepth;
        internal static int s_prefabDepth;
        internal static bool s_inEndOfFrame;
        internal static string s_activeScene = "";

        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static readonly List<KeyValuePair<UnityEngine.Object, float>> s_destroys = new List<KeyValuePair<UnityEngine.Object, float>>();
        static readonly List<KeyValuePair<string, AsyncOperation>> s_loads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly List<KeyValuePair<AsyncOperation, int>> s_ops = new List<KeyValuePair<AsyncOperation, int>>();
        static List<MethodInfo> s_resetHooks;

        public static void Write(string line) => Log.Add(line);

        /// <summary>Logs a script exception as the player does and keeps running.</summary>
        internal static void ReportException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Write("error: " + e.GetType().Name + ": " + e.Message);
            Errors.Add(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void EngineError(string message)
        {
            Write("error: " + message);
            Errors.Add(message);
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                ReportException(e);
            }
        }

        /// <summary>Destroys every object and empties every registry, as a fresh player start.</summary>
        public static void Reset()
        {
            DG.Tweening.TweenEngine.Reset();
            // OnDestroy handlers may make new objects (singletons): destroy until none are left.
            for (int pass = 0; pass < 4 && s_objects.Count > 0; pass++)
            {
                foreach (GameObject go in s_objects.ToArray())
                {
                    if (go.m_transform.m_parent is null)
                    {
                        UnityEngine.Object.DestroyNow(go);
                    }
                }
            }
            foreach (GameObject go in s_prefabs.Values)
            {
                UnityEngine.Object.DestroyNow(go);
            }
            s_objects.Clear();
            s_components.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_built.Clear();
            s_destroys.Clear();
            s_loads.Clear();
            s_ops.Clear();
            s_scenes.Clear();
            s_prefabBuilders.Clear();
            s_prefabs.Clear();
            s_buildDepth = 0;
            s_prefabDepth = 0;
            s_activeScene = "";
            FrameTime = 1f / 30f;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            Application.targetFrameRate = -1;
            // A fixed seed makes each run repeat, whereas the Unity player seeds Random
            // differently on each start.
            UnityEngine.Random.InitState(12345);
            // Every stand-in's own `static void StandInReset()` (SDK, UI, ...).
            if (s_resetHooks == null)
            {
                s_resetHooks = new List<MethodInfo>();
                foreach (Type t in typeof(Host).Assembly.GetTypes())
                {
                    MethodInfo m = t.GetMethod("StandInReset", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (m != null && !t.IsGenericTypeDefinition)
                    {
                        s_resetHooks.Add(m);
                    }
                }
            }
            foreach (MethodInfo m in s_resetHooks)
            {
                m.Invoke(null, null);
            }
            PlayerPrefs.Load();
            Log.Clear();
            Errors.Clear();
        }

        public static void ClearPrefs() => PlayerPrefs.Clear();
        public static void RegisterScene(string name, Action build) => s_scenes[name] = build;

        public static void RegisterPrefab(string name, Func<GameObject> build)
        {
            s_prefabBuilders[name] = build;
            s_prefabs.Remove(name);
        }

        /// <summary>The template registered under path, built on first use outside the scene; null when none.</summary>
        internal static GameObject GetPrefab(string path)
        {
            GameObject go;
            if (s_prefabs.TryGetValue(path, out go))
            {
                return go;
            }
            Func<GameObject> build;
            if (!s_prefabBuilders.TryGetValue(path, out build))
            {
                return null;
            }
            s_prefabDepth++;
            s_buildDepth++;
            try
            {
                go = build();
            }
            finally
            {
                s_prefabDepth--;
                s_buildDepth--;
            }
            go.name = path.Substring(path.LastIndexOf('/') + 1);
            s_prefabs[path] = go;
            return go;
        }

        /// <summary>Loads a registered scene at once (for tests and the example's start).</summary>
        public static void LoadScene(string name)
        {
            if (Known(name))
            {
                DoLoad(name, LoadSceneMode.Single);
            }
        }

        static bool Known(string scene)
        {
            if (!s_scenes.ContainsKey(scene))
            {
                EngineError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings"
                    + " or the AssetBundle has not been loaded.");
            }
            return s_scenes.ContainsKey(scene);
        }

        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
        {
            if (!Known(name))
            {
                return null;
            }
            var op = new AsyncOperation();
            op.m_additive = mode == LoadSceneMode.Additive;
            s_loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        /// <summary>Replaces the scene's objects (unless additive), runs the builder in build mode, then wakes what it made.</summary>
        static void DoLoad(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in s_objects.ToArray())
                {
                    if (go.m_transform.m_parent is null && !go.m_dontDestroy)
                    {
                        UnityEngine.Object.DestroyNow(go);
                    }
                }
                s_activeScene = name;
            }
            s_buildDepth++;
            try
            {
                s_scenes[name]();
            }
            catch (Exception e)
            {
                ReportException(e);
            }
            finally
            {
                s_buildDepth--;
            }
            Write("scene: " + name);
            GameObject[] built = s_built.ToArray();
            s_built.Clear();
            foreach (GameObject go in built)
            {
                if (!go.m_destroyed)
                {
                    GameObject.Activate(go.m_transform.root.gameObject);
                }
            }
        }

        internal static void QueueDestroy(UnityEngine.Object obj, float delay)
        {
            s_destroys.Add(new KeyValuePair<UnityEngine.Object, float>(obj, delay > 0f ? Time.time + delay : float.MinValue));
        }

        /// <summary>Marks the operation done at the start of the next frame.</summary>
        internal static void CompleteNextFrame(AsyncOperation op) => s_ops.Add(new KeyValuePair<AsyncOperation, int>(op, Time.frameCount + 1));

        /// <summary>Stops the coroutines whose object was destroyed or deactivated.</summary>
        internal static void PruneCoroutines()
        {
            foreach (Coroutine co in s_coroutines)
            {
                MonoBehaviour owner = co.m_owner;
                if (owner.m_destroyed || owner.m_destroying || !owner.m_gameObject.activeInHierarchy)
                {
                    co.m_done = true;
                }
            }
        }

        /// <summary>One frame, in the player's order.</summary>
        public static void Step()
        {
            // Every frame advances by the same FrameTime here, whereas the Unity player's frame
            // times vary with real time.
            Time.Advance(FrameTime);
            Input.BeginFrame();
            foreach (KeyValuePair<AsyncOperation, int> op in s_ops)
            {
                op.Key.isDone |= op.Value <= Time.frameCount;
            }
            s_ops.RemoveAll(op => op.Key.isDone);
            Component[] comps = s_components.ToArray();
            foreach (Component c in comps)
            {
                if (!c.m_started && c.IsRunnable)
                {
                    c.m_started = true;
                    c.SendLifecycle("Start");
                }
            }
            // Input is handled in the EventSystem's Update: after the pending Starts, as in Unity.
            Guard(UnityEngine.EventSystems.EventSystem.StandInTick);
            // Update runs in s_components order, and no FixedUpdate or physics step comes before
            // it, unlike the Unity player, where scripts with no set execution order run in no
            // guaranteed order.
            foreach (Component c in comps)
            {
                if (c.m_started && c.Frame.update != null && c.IsRunnable)
                {
                    Messages.Call(c, c.Frame.update, null);
                }
            }
            // DOTween ticks in its own component's Update: before coroutines resume, as in Unity.
            Guard(() => DG.Tweening.TweenEngine.Tick(Time.deltaTime, Time.unscaledDeltaTime));
            RunInvokes();
            Coroutine.Tick(false);
            foreach (Component c in comps)
            {
                if (c.m_started && c.Frame.lateUpdate != null && c.IsRunnable)
                {
                    Messages.Call(c, c.Frame.lateUpdate, null);
                }
            }
            s_inEndOfFrame = true;
            Coroutine.Tick(true);
            s_inEndOfFrame = false;

            for (int i = 0; i < s_destroys.Count; )
            {
                KeyValuePair<UnityEngine.Object, float> d = s_destroys[i];
                if (d.Value <= Time.time + 1e-5f)
                {
                    s_destroys.RemoveAt(i);
                    UnityEngine.Object.DestroyNow(d.Key);
                }
                else
                {
                    i++;
                }
            }
            // Each queued load finishes in full at the end of the frame that queued it, whereas in
            // the Unity player LoadSceneAsync commonly completes over later frames.
            while (s_loads.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = s_loads[0];
                s_loads.RemoveAt(0);
                DoLoad(load.Key, load.Value.m_additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
                load.Value.isDone = true;
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (inv.target.m_destroyed)
                {
                    s_invokes.Remove(inv);
                }
                else if (inv.time <= Time.time + 1e-5f && s_invokes.Remove(inv))
                {
                    MethodInfo m = Messages.Find(inv.target.GetType(), inv.method);
                    if (m == null)
                    {
                        EngineError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                    }
                    else
                    {
                        Messages.Call(inv.target, m, null);
                    }
                }
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>Steps frames until cond holds or maxSeconds pass; whether it held.</summary>
        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            int frames = (int)Math.Ceiling(maxSeconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                if (cond())
                {
                    return true;
                }
                Step();
            }
            return cond();
        }

        public static void PointerDown(Vector2 screenPos) => Input.Queue(Input.PointerDown, screenPos);
        public static void PointerMove(Vector2 screenPos) => Input.Queue(Input.PointerMove, screenPos);
        public static void PointerUp(Vector2 screenPos) => Input.Queue(Input.PointerUp, screenPos);

        /// <summary>Down, a frame, up, a frame.</summary>
        public static void Tap(Vector2 screenPos)
        {
            PointerDown(screenPos);
            Step();
            PointerUp(screenPos);
            Step();
        }

        /// <summary>GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.QueueKey(key);
    }

    internal sealed class Invocation
    {
        public MonoBehaviour target;
        public string method;
        public float time;
    }
}
