// Stand-in for the Unity engine: scenes. No scene is written: loading one ends the objects that
// DontDestroyOnLoad does not keep, lets the host build the new scene (EngineLoop.SceneBuilder),
// makes it active and raises sceneLoaded.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        private readonly string _name;
        internal Scene(string name) { _name = name; }
        public string name { get { return _name; } }
        /// <summary>
        /// The path is always Assets/&lt;name&gt;.unity here. Unity reports where the scene
        /// actually sits in the project.
        /// </summary>
        public string path { get { return "Assets/" + _name + ".unity"; } }
        public static bool operator ==(Scene a, Scene b) { return a._name == b._name; }
        public static bool operator !=(Scene a, Scene b) { return a._name != b._name; }
        public override bool Equals(object o) { return o is Scene && (Scene)o == this; }
        public override int GetHashCode() { return _name == null ? 0 : _name.GetHashCode(); }
    }

    public static class SceneManager
    {
        private static Scene _active;
        private static readonly List<Scene> _loaded = new List<Scene>();
        private static readonly List<KeyValuePair<string, LoadSceneMode>> _pending = new List<KeyValuePair<string, LoadSceneMode>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset()
        {
            _active = new Scene("Untitled");
            _loaded.Clear();
            _loaded.Add(_active);
            _pending.Clear();
            sceneLoaded = null;
        }

        public static Scene GetActiveScene() { return _active; }
        public static Scene GetSceneAt(int index) { return _loaded[index]; }

        /// <summary>Loads the scene at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            _pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (string.IsNullOrEmpty(sceneName)) return null;
            var op = new SceneLoadOperation(sceneName, mode);
            EngineLoop.operations.Add(op);
            return op;
        }

        internal static void ProcessPending()
        {
            foreach (var p in _pending.ToList())
            {
                _pending.Remove(p);
                Load(p.Key, p.Value);
            }
        }

        internal static void Load(string sceneName, LoadSceneMode mode)
        {
            // Any name loads here without a lookup. Unity refuses a scene that is not in the build
            // settings and logs an error.
            if (sceneName.EndsWith(".unity")) sceneName = System.IO.Path.GetFileNameWithoutExtension(sceneName);
            var scene = new Scene(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in EngineLoop.Live().Where(g => g.transform.parent == null && !g.dontDestroy))
                {
                    EngineLoop.DestroyNow(go);
                }
                _loaded.Clear();
                _active = scene;
            }
            _loaded.Add(scene);
            if (EngineLoop.SceneBuilder != null) EngineLoop.SceneBuilder(sceneName);
            if (sceneLoaded != null) sceneLoaded(scene, mode);
        }

        /// <summary>Progresses over frames up to 0.9, then waits for allowSceneActivation.</summary>
        private class SceneLoadOperation : AsyncOperation
        {
            private readonly string _scene;
            private readonly LoadSceneMode _mode;

            public SceneLoadOperation(string scene, LoadSceneMode mode)
            {
                _scene = scene;
                _mode = mode;
            }

            internal override void Tick()
            {
                if (progress < 0.9f)
                {
                    // Progress moves in fixed steps of 0.3 per Tick: 0.3, 0.6, then 0.9 on the
                    // third tick. The load happens on a later tick once allowSceneActivation is
                    // true, whereas Unity's progress follows the real load.
                    progress = Mathf.Min(0.9f, progress + 0.3f);
                    return;
                }
                if (!allowSceneActivation) return;
                Load(_scene, _mode);
                Complete();
            }
        }
    }
}
