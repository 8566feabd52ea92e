// Stand-in for the Unity engine: the player loop the host drives (EngineLoop), life-cycle calls and Time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 30f;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> _toDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        /// <summary>The host's part of a scene: builds the objects a scene holds when it loads.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Starts anew: no objects, time zero, PlayerPrefs read from the given folder.</summary>
        public static void Reset(string persistentDataPath = null)
        {
            foreach (var go in _objects.ToList()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            _objects.Clear();
            _toDestroy.Clear();
            operations.Clear();
            SceneBuilder = null;
            Time.Reset();
            SceneManager.Reset();
            Resources.Reset();
            EngineExtras.Reset();
            Application.SetPersistentDataPath(persistentDataPath);
            PlayerPrefs.Load();
        }

        internal static void Register(GameObject go) { _objects.Add(go); }
        internal static IEnumerable<GameObject> Live() { return _objects.Where(g => !g.destroyed).ToList(); }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>Runs frames for the given number of seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds; false if it never does within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>One frame: scene loads, Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            SceneManager.ProcessPending();
            foreach (var op in operations.ToList()) op.Tick();
            ForEachOn(mb =>
            {
                if (mb.started) return;
                mb.started = true;
                var r = Call(mb, "Start");
                if (r is System.Collections.IEnumerator e) mb.StartCoroutine(e);
            });
            ForEachOn(mb => { if (mb.started) Call(mb, "FixedUpdate"); });
            ForEachOn(mb => { if (mb.started) Call(mb, "Update"); });
            ForEachOn(mb => { foreach (var c in mb.coroutines.ToList()) c.Step(Coroutine.Phase.Update); });
            ForEachOn(mb => { if (mb.started) Call(mb, "LateUpdate"); });
            ForEachOn(mb => { foreach (var c in mb.coroutines.ToList()) c.Step(Coroutine.Phase.EndOfFrame); });
            foreach (var d in _toDestroy.Where(d => d.Value <= Time.time).ToList())
            {
                _toDestroy.Remove(d);
                DestroyNow(d.Key);
            }
        }

        private static void ForEachOn(Action<MonoBehaviour> action)
        {
            foreach (var mb in Behaviours())
            {
                if (mb.on && !mb.destroyed) action(mb);
            }
        }

        internal static void ScheduleDestroy(Object obj, float at)
        {
            obj.destroyRequested = true;
            _toDestroy.Add(new KeyValuePair<Object, float>(obj, at));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                Teardown(go.components.ToList());
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                _objects.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp != null && comp.owner != null)
            {
                Teardown(new List<Component> { comp });
                comp.owner.RemoveComponent(comp);
                return;
            }
            obj.destroyed = true;
        }

        // As Unity: every OnDisable, then every OnDestroy, with all the components still reachable in them.
        private static void Teardown(List<Component> components)
        {
            var behaviours = components.OfType<MonoBehaviour>().ToList();
            foreach (var mb in behaviours)
            {
                if (mb.on)
                {
                    mb.on = false;
                    Call(mb, "OnDisable");
                }
            }
            foreach (var mb in behaviours)
            {
                mb.StopAllCoroutines();
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            foreach (var c in components) c.destroyed = true;
        }

        /// <summary>Brings the life-cycle of the object (and, if asked, its children) in line with its state.</summary>
        internal static void Refresh(GameObject go, bool withChildren)
        {
            if (go.isAsset || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed) continue;
                if (active && !mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                bool shouldBeOn = go.activeInHierarchy && mb.enabled && !mb.destroyed;
                if (shouldBeOn && !mb.on)
                {
                    mb.on = true;
                    Call(mb, "OnEnable");
                }
                else if (!shouldBeOn && mb.on)
                {
                    mb.on = false;
                    Call(mb, "OnDisable");
                    if (!go.activeInHierarchy) mb.StopAllCoroutines();
                }
            }
            if (!withChildren) return;
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject, true);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo m;
            if (_methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            _methods[key] = m;
            return m;
        }

        /// <summary>Calls a message method (Awake, Update, OnTriggerEnter, ...) if the behaviour has one; errors are logged as Unity does.</summary>
        public static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                return m.Invoke(mb, ps.Length == 0 ? null : new[] { args.Length > 0 ? args[0] : null });
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
                return null;
            }
        }

        /// <summary>Sends a message such as OnTriggerEnter to every behaviour of the object, as the physics engine would.</summary>
        public static void Send(GameObject go, string name, object arg = null)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.on) Call(mb, name, arg);
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = EngineLoop.FrameTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = unscaledTime = deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
