// Stand-in for Unity's player loop and scene runtime: frames, lifecycle messages, destruction, scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>What the engine does around the scripts; the start and the tests drive it.</summary>
    public static class Host
    {
        public const float FrameTime = 1f / 60f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static int building;
        static string pendingScene;
        static AsyncOperation pendingOp;
        static float fixedAccum;

        public static event Action onUpdate;
        public static event Action onReset;
        public static string activeScene { get; private set; }
        public static bool quitRequested { get; internal set; }
        public static string persistentDataPath { get; set; } = "save";

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterResource(string path, Object o) { resources[path] = o; }
        internal static Object Resource(string path) { return resources.TryGetValue(path, out var o) ? o : null; }

        /// <summary>Runs the action with Awake deferred, as a scene or prefab is built before it wakes.</summary>
        public static void Build(Action action)
        {
            building++;
            try { action(); }
            finally
            {
                if (--building == 0) WakePending();
            }
        }

        /// <summary>Makes the object an asset (a prefab): out of every scene, never woken.</summary>
        public static T Asset<T>(T obj) where T : Object
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go)
            {
                go.transform.SetParent(null, false);
                go.isAsset = true;
                objects.Remove(go);
            }
            return obj;
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => g && g.activeInHierarchy).ToArray();
        }
        public static T[] AllComponents<T>()
        {
            return objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
        public static IEnumerable<GameObject> Roots() { return objects.Where(g => g && g.transform.parent == null).ToArray(); }

        internal static void ComponentAdded(Component c)
        {
            if (building > 0) pendingAwake.Add(c);
            else Wake(c);
        }

        static void WakePending()
        {
            var list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (var c in list) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Send(c, "Awake");
            }
            if (c && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) Enable(c);
        }

        static void Enable(Component c)
        {
            if (c.live) return;
            c.live = true;
            Messages.Send(c, "OnEnable");
            if (!c.started && !pendingStart.Contains(c)) pendingStart.Add(c);
        }

        static void Disable(Component c)
        {
            if (!c.live) return;
            c.live = false;
            // Disable also runs when a script's enabled is set to false, so this stub stops that
            // script's coroutines then. In Unity, disabling a MonoBehaviour leaves its coroutines
            // running; only deactivating its game object or destroying it stops them.
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            Messages.Send(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.gameObject || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Enable(b); else Disable(b);
        }

        /// <summary>Runs Awake/OnEnable or OnDisable down a hierarchy whose active state changed.</summary>
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            var all = new List<GameObject>();
            Gather(go, all);
            if (now)
            {
                if (building > 0) { pendingAwake.AddRange(all.SelectMany(g => g.components)); return; }
                foreach (var g in all)
                    foreach (var c in g.components.ToArray()) Wake(c);
            }
            else
            {
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c) Disable(c);
            }
        }

        static void Gather(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.transform) if (t.gameObject.activeSelf) Gather(t.gameObject, list);
        }

        internal static void ScheduleDestroy(Object obj, float t) { destroyQueue.Add((obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) if (c) DestroyComponent(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.live) Disable(c);
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            if (c.awoken) Messages.Send(c, "OnDestroy");
            c.destroyed = true;
        }

        /// <summary>Replaces the scene at the end of the frame, as SceneManager does.</summary>
        internal static AsyncOperation QueueScene(string name)
        {
            pendingScene = name;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        /// <summary>Loads a scene now: every root not kept across loads goes, then its builder runs.</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (var root in Roots()) if (!root.dontDestroy) DestroyNow(root);
            activeScene = name;
            if (scenes.TryGetValue(name, out var build)) Build(build);
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered");
        }

        static void Each(string message, Func<Component, bool> when)
        {
            foreach (var c in objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components).ToArray())
                if (c && c.live && c.started && when(c) && c.gameObject.activeInHierarchy && Messages.Has(c, message))
                    Messages.Send(c, message);
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var c in list)
                {
                    if (!c || !c.live || c.started) continue;
                    c.started = true;
                    Messages.Send(c, "Start");
                }
            }
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            // Every frame adds exactly FrameTime to unscaled time, and FrameTime times timeScale
            // to scaled time. Unity instead uses the measured length of the last real frame, so
            // deltaTime varies there.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.unscaledTime += FrameTime;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.BeginFrame();
            RunStarts();

            fixedAccum += Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && fixedAccum >= Time.fixedDeltaTime)
            {
                fixedAccum -= Time.fixedDeltaTime;
                var dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate", c => true);
                Physics.Simulate(Time.fixedDeltaTime);
                Coroutines.Resume(Coroutines.Phase.FixedUpdate);
                Time.deltaTime = dt;
            }
            RunStarts();

            Each("Update", c => true);
            Coroutines.Resume(Coroutines.Phase.Update);
            onUpdate?.Invoke();
            Each("LateUpdate", c => true);
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);

            EndOfFrame();
        }

        static void EndOfFrame()
        {
            DestroyDue();
            if (pendingScene != null)
            {
                var name = pendingScene;
                var op = pendingOp;
                pendingScene = null;
                pendingOp = null;
                LoadSceneNow(name);
                op.isDone = true;
                // what the new scene's Awake destroyed goes before anything starts
                DestroyDue();
            }
        }

        static void DestroyDue()
        {
            var due = destroyQueue.Where(d => d.at <= Time.time).ToArray();
            foreach (var d in due) destroyQueue.Remove(d);
            foreach (var d in due) DestroyNow(d.obj);
        }

        /// <summary>OnApplicationQuit to every live script, as the player sends it when the game quits.</summary>
        internal static void Quit()
        {
            quitRequested = true;
            foreach (var c in objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components).ToArray())
                if (c && c.live) Messages.Send(c, "OnApplicationQuit");
        }

        /// <summary>Runs frames until that much unscaled time has passed, or the game quits.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        /// <summary>A fresh world for a test: every object goes, time and statics start again.</summary>
        public static void Reset()
        {
            foreach (var root in Roots()) DestroyNow(root);
            objects.Clear();
            pendingAwake.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            resources.Clear();
            pendingScene = null;
            pendingOp = null;
            activeScene = null;
            quitRequested = false;
            building = 0;
            fixedAccum = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Coroutines.Reset();
            onReset?.Invoke();
        }
    }
}
