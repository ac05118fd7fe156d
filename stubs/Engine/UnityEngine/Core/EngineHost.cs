// Host side of the engine stand-in: the frame loop, lifecycle dispatch, destruction, scene loading, prefabs, the
// main-loop SynchronizationContext, and the small host-facing API that the example and the tests drive.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        private static readonly ConcurrentQueue<(int frame, Action action)> posted = new ConcurrentQueue<(int, Action)>();
        private static readonly MainLoopContext context = new MainLoopContext();
        private static readonly List<string> log = new List<string>();
        private static int suspended;
        private static bool quitSent;
        internal static bool buildingPrefab;
        private static (string name, LoadSceneMode mode)? pendingScene;

        /// <summary>Seconds each stepped frame lasts.</summary>
        public static float FrameDelta { get; set; } = 0.02f;

        internal static event Action BeforeUpdate;
        internal static event Action Resetting;

        /// <summary>Every message logged through Debug since the last reset, as "Log: text", "Warning: text" or "Error: text".</summary>
        public static IReadOnlyList<string> Log => log;

        /// <summary>The URLs the game opened through Application.OpenURL since the last reset.</summary>
        public static IReadOnlyList<string> OpenedUrls => Application.openedUrls;

        /// <summary>Drops every object, scene builder, prefab, timer and pending callback, and starts time at zero.</summary>
        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            sceneObjects.Clear();
            scriptableObjects.Clear();
            sceneBuilders.Clear();
            prefabs.Clear();
            pendingDestroy.Clear();
            while (posted.TryDequeue(out _)) { }
            Coroutines.running.Clear();
            Invoker.Clear();
            log.Clear();
            suspended = 0;
            quitSent = false;
            pendingScene = null;
            RequestedScene = null;
            Time.Reset();
            Application.Reset();
            PlayerPrefs.Reload();
            SceneManager.activeScene = new Scene("", -1);
            Resetting?.Invoke();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>Builds a prefab asset: what <paramref name="build"/> creates stays out of the scene until instantiated.</summary>
        public static GameObject RegisterPrefab(string name, Func<GameObject> build)
        {
            buildingPrefab = true;
            try
            {
                GameObject prefab = build();
                prefab.name = name;
                prefabs[name] = prefab;
                return prefab;
            }
            finally
            {
                buildingPrefab = false;
            }
        }

        internal static GameObject GetPrefab(string name) => prefabs.TryGetValue(name, out GameObject p) ? p : null;

        /// <summary>Loads a registered scene at once, as the engine loads the first scene.</summary>
        public static void LoadScene(string name)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            DoLoadScene(name, LoadSceneMode.Single);
        }

        /// <summary>Runs code as the scene file's loading would: objects made inside wake together when it ends.</summary>
        public static void Build(Action build)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            suspended++;
            try
            {
                build();
            }
            finally
            {
                suspended--;
            }
            foreach (GameObject go in sceneObjects.ToArray()) RefreshHierarchy(go);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void StepSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameDelta - 1e-4);
            Step(Math.Max(frames, 1));
        }

        /// <summary>Steps frames until <paramref name="done"/> holds or <paramref name="maxSeconds"/> of game time pass.</summary>
        public static bool StepUntil(Func<bool> done, float maxSeconds)
        {
            float end = Time.time + maxSeconds;
            while (!done())
            {
                if (Time.time >= end) return false;
                Frame();
            }
            return true;
        }

        /// <summary>Delivers a physics message such as OnTriggerEnter(Collider) or OnCollisionEnter(Collision) to the scripts of <paramref name="target"/>.</summary>
        public static void Send(GameObject target, string message, object argument)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            if (Object.IsNull(target) || !target.activeInHierarchy) return;
            foreach (Component c in target.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed) Messages.Call(c, message, argument);
            }
        }

        /// <summary>Delivers OnCollisionEnter/Stay/Exit to the scripts of <paramref name="self"/>'s object, as <paramref name="other"/> touches it.</summary>
        public static void Collide(string message, Collider self, Collider other) => Send(self.gameObject, message, Collision.Between(self, other));

        /// <summary>Delivers OnTriggerEnter/Stay/Exit to the scripts of <paramref name="self"/>'s object, as <paramref name="other"/> enters it.</summary>
        public static void Trigger(string message, Collider self, Collider other) => Send(self.gameObject, message, other);

        public static void SetKey(KeyCode key, bool down) => Input.SetKey(key, down);
        public static void SetButton(string buttonName, bool down) => Input.SetButton(buttonName, down);
        public static void SetAxis(string axisName, float value) => Input.SetAxis(axisName, value);

        /// <summary>An Input System callback as the action would pass it to its handler.</summary>
        public static InputSystem.InputAction.CallbackContext InputContext(object value, InputSystem.InputActionPhase phase)
        {
            return InputSystem.InputAction.CallbackContext.Create(value, phase);
        }

        /// <summary>The root motion <paramref name="animator"/>'s clips make each frame, until set again.</summary>
        public static void SetRootMotion(Animator animator, Vector3 deltaPositionPerFrame) => animator.SetRootMotion(deltaPositionPerFrame, Quaternion.identity);

        public static void SetLayerName(int layer, string name) => LayerMask.SetLayerName(layer, name);
        public static void SetRandomSeed(int seed) => Random.SetSeed(seed);

        internal static void Post(Action action) => posted.Enqueue((Time.frameCount, action));

        internal static void AddLog(string line)
        {
            lock (log) log.Add(line);
        }

        private static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.Advance(FrameDelta);
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.BeginFixed();
                foreach (Component c in LiveComponents()) c.EngineFixedUpdate();
                Dispatch("FixedUpdate");
                Time.EndFixed();
            }
            // Start comes after this frame's fixed steps, and Dispatch skips unstarted scripts, so
            // a new script's first FixedUpdate message waits for a later frame; Unity runs Start
            // ahead of the frame's FixedUpdate calls.
            foreach (MonoBehaviour mb in LiveComponents().OfType<MonoBehaviour>().Where(m => !m.started))
            {
                if (!Live(mb)) continue;
                mb.started = true;
                Messages.Call(mb, "Start");
            }
            BeforeUpdate?.Invoke();
            foreach (Component c in LiveComponents()) c.EngineUpdate();
            Dispatch("Update");
            RunPosted();
            Invoker.Step();
            Coroutines.Step(false);
            Dispatch("LateUpdate");
            Coroutines.Step(true);
            if (Application.quitRequested && !quitSent)
            {
                quitSent = true;
                Dispatch("OnApplicationQuit");
            }
            ProcessDestroy();
            if (pendingScene is var (name, mode))
            {
                pendingScene = null;
                DoLoadScene(name, mode);
            }
        }

        private static void RunPosted()
        {
            int count = posted.Count;
            for (int i = 0; i < count && posted.TryDequeue(out var item); i++)
            {
                if (item.frame >= Time.frameCount)
                {
                    posted.Enqueue(item);
                    continue;
                }
                try
                {
                    item.action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static bool Live(Component c) => !c.destroyed && c.owner.activeInHierarchy && c.IsEnabledForLifecycle && c.awoken;

        private static IEnumerable<Component> LiveComponents()
        {
            return sceneObjects.ToArray().SelectMany(g => g.components.ToArray()).Where(Live).ToArray();
        }

        private static void Dispatch(string message)
        {
            foreach (Component c in LiveComponents())
            {
                if (c is MonoBehaviour mb && mb.started && Live(c)) Messages.Call(c, message);
            }
        }

        internal static void Refresh(Component c)
        {
            bool active = !c.destroyed && c.owner.activeInHierarchy && suspended == 0;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Messages.Call(c, "Awake");
            }
            if (c.destroyed) return;
            bool enable = active && c.IsEnabledForLifecycle;
            if (enable && !c.enableCalled)
            {
                c.enableCalled = true;
                c.EngineOnEnable();
                Messages.Call(c, "OnEnable");
            }
            else if (!enable && c.enableCalled)
            {
                c.enableCalled = false;
                c.EngineOnDisable();
                Messages.Call(c, "OnDisable");
            }
            if (!c.owner.activeInHierarchy && c is MonoBehaviour mb) Coroutines.StopAll(mb);
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            if (go.isAsset) return;
            foreach (Component c in go.components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.children.ToArray()) RefreshHierarchy(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add((obj, Time.time + delay));
        }

        private static void ProcessDestroy()
        {
            foreach (var entry in pendingDestroy.ToArray())
            {
                if (entry.at > Time.time + 1e-5f) continue;
                pendingDestroy.Remove(entry);
                DestroyNow(entry.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go, true);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.owner.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    if (obj is ScriptableObject so)
                    {
                        Messages.Call(so, "OnDisable");
                        Messages.Call(so, "OnDestroy");
                        scriptableObjects.Remove(so);
                    }
                    break;
            }
        }

        private static void DestroyGameObject(GameObject go, bool detach)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject, false);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            sceneObjects.Remove(go);
            if (detach) go.transform.parentTransform?.children.Remove(go.transform);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.enableCalled)
            {
                c.enableCalled = false;
                c.EngineOnDisable();
                Messages.Call(c, "OnDisable");
            }
            if (c.awoken)
            {
                c.EngineOnDestroy();
                Messages.Call(c, "OnDestroy");
            }
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                Invoker.Cancel(mb, null);
            }
        }

        /// <summary>The scene the game last asked to load, loaded at the end of that frame.</summary>
        public static string RequestedScene { get; private set; }

        internal static void RequestScene(string name, LoadSceneMode mode)
        {
            RequestedScene = name;
            pendingScene = (name, mode);
        }

        private static void DoLoadScene(string name, LoadSceneMode mode)
        {
            if (!sceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in sceneObjects.ToArray())
                {
                    if (go.transform.parent == null && !go.dontDestroyOnLoad && !go.destroyed) DestroyGameObject(go, true);
                }
                SceneManager.activeScene = new Scene(name, sceneBuilders.Keys.ToList().IndexOf(name));
            }
            Build(build);
            SceneManager.RaiseLoaded(mode);
        }

        private sealed class MainLoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => EngineHost.Post(() => d(state));
            /// <summary>
            /// Runs the callback at once on the calling thread, while Unity's context, called off
            /// the main thread, queues it and waits for the main loop.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
