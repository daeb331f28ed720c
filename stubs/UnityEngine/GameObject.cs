// Stand-in for UnityEngine.GameObject: components, activation (SetActive, activeSelf, activeInHierarchy),
// GetComponent(s)/InChildren/InParent, AddComponent (wakes the script at once on an active live object),
// Find by name or "A/B/C" path (active objects only), tag, SendMessage to private methods.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _activeSelf = true, _isPrefab, _dormant, _dontDestroy;

        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws when the tag is not
        /// defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asRoot, bool rect = false)
        {
            _name = name;
            Transform t = rect ? new RectTransform() : new Transform();
            t._gameObject = this;
            _components.Add(t);
            transform = t;
            if (Engine._building) { _dormant = true; Engine._dormant.Add(this); }
            if (asRoot) Engine._roots.Add(this);
        }

        /// <summary>Not destroyed, not a prefab template, not waiting for its scene build to end.</summary>
        internal bool IsLive { get { return !_destroyed && !_isPrefab && !_dormant; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || _isPrefab || !_activeSelf) return false;
                Transform p = transform._parent;
                return ReferenceEquals(p, null) || p._gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T GetComponent<T>()
        {
            // A type argument that is neither a component nor an interface just gives the default
            // value in this stub, while Unity throws an ArgumentException for it.
            foreach (Component c in _components) if (!c._destroyed && c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in _components) if (!c._destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(this, list, includeInactive);
            return list.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (go._destroyed || (!includeInactive && !(go._activeSelf && (go._isPrefab || go.activeInHierarchy)))) return;
            foreach (Component c in go._components) if (!c._destroyed && c is T t) list.Add(t);
            foreach (Transform child in go.transform._children.ToArray()) CollectInChildren(child._gameObject, list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !ReferenceEquals(t, null); t = t._parent)
            {
                if (!t._gameObject.activeInHierarchy && !t._gameObject._isPrefab) continue;
                T found = t._gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) Transform.MakeRect(this);
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            if (c is MonoBehaviour mb) Engine.Added(mb);
            return c;
        }

        /// <summary>"Name" finds the first active object of that name; "A/B/C" follows the path (a leading '/' means from a root).</summary>
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Engine._roots.ToArray())
            {
                GameObject found = FindIn(root, parts, fromRoot);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string[] parts, bool rootOnly)
        {
            if (!go.IsLive || !go.activeInHierarchy) return null;
            if (go.name == parts[0])
            {
                GameObject hit = FollowPath(go, parts, 1);
                if (hit != null) return hit;
            }
            if (rootOnly) return null;
            foreach (Transform child in go.transform._children.ToArray())
            {
                GameObject found = FindIn(child._gameObject, parts, false);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FollowPath(GameObject go, string[] parts, int i)
        {
            if (i == parts.Length) return go.activeInHierarchy ? go : null;
            foreach (Transform child in go.transform._children.ToArray())
            {
                if (child._gameObject.name != parts[i]) continue;
                GameObject hit = FollowPath(child._gameObject, parts, i + 1);
                if (hit != null) return hit;
            }
            return null;
        }

        /// <summary>Calls the method of that name (any access, 0 or 1 parameter) on every script of this active object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!IsLive || !activeInHierarchy) return;
            foreach (Component c in _components.ToArray())
            {
                if (c._destroyed || !(c is MonoBehaviour mb)) continue;
                MethodInfo m = Engine.MessageMethod(c.GetType(), methodName, value);
                // A missing method is skipped silently in this stub, while Unity's SendMessage by
                // default logs an error when no script on the object has the method.
                if (m == null) continue;
                Engine.Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }
    }
}
