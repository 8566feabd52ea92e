// Stand-in for the Unity engine: GameObject, its components, activation, tags and lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy;
        internal bool isAsset;
        internal Scene ownScene;
        private bool _active = true;
        private Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            ownScene = asset ? default(Scene) : SceneManager.GetActiveScene();
            _transform = new Transform();
            Attach(_transform);
            if (!asset) EngineLoop.Register(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            EngineLoop.Refresh(this, true);
        }

        public bool CompareTag(string t) { return tag == t; }

        private void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = AddSilently(type);
            EngineLoop.Refresh(this, false);
            return c;
        }

        /// <summary>Adds the component and those it requires, without life-cycle calls.</summary>
        internal Component AddSilently(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var f in typeof(RequireComponent).GetFields().Where(f => f.FieldType == typeof(Type)))
                {
                    var needed = (Type)f.GetValue(req);
                    if (needed != null && GetComponent(needed) == null) AddSilently(needed);
                }
            }
            if (type == typeof(RectTransform))
            {
                if (_transform is RectTransform) return _transform;
                var rect = new RectTransform();
                _transform.CopyTo(rect);
                components[components.IndexOf(_transform)] = rect;
                rect.owner = this;
                _transform.destroyed = true;
                _transform = rect;
                return rect;
            }
            if (type == typeof(Transform)) return _transform;
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            return c;
        }

        internal void RemoveComponent(Component c) { components.Remove(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset) return;
            result.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children.ToList()) Collect(child.gameObject, includeInactive, result);
        }

        public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (var t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.components.OfType<T>());
            }
            return result.ToArray();
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
            {
                var m = EngineLoop.FindMethod(mb.GetType(), methodName);
                if (m == null) continue;
                received = true;
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            foreach (var go in EngineLoop.Live().Where(g => g.activeInHierarchy))
            {
                if (name.Contains("/"))
                {
                    var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                    if (go.transform.parent == null && go.name == parts[0])
                    {
                        var found = go.transform.Find(parts[1]);
                        if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                    }
                }
                else if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.Live().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }
}
