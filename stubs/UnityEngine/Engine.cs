// Stand-in for the Unity player loop (no counterpart in Unity's API: this is the host side the start program
// and the tests drive). Scenes registered by name and built in code; the script lifecycle (Awake/OnEnable on
// activation in hierarchy order, Start before the first Update, OnDisable, OnDestroy); frames with
// FixedUpdate, Update, tweens, coroutines, Invoke, LateUpdate, end-of-frame coroutines, scene loads and
// deferred Destroy; Instantiate's clone; taps and pointer events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> _roots = new List<GameObject>();
        internal static readonly List<GameObject> _dormant = new List<GameObject>();
        internal static bool _building;
        static readonly List<Object> _toDestroy = new List<Object>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double at)> _invokes = new List<(MonoBehaviour, string, double)>();
        static string _pendingScene;
        static AsyncOperation _pendingOp;
        internal static double _time, _fixedTime;
        internal static float _deltaTime;
        internal static int _frame;
        static bool _inFrame, _inEndOfFrame;
        const double Eps = 1e-6;

        /// <summary>Error logs and exceptions thrown by scripts the engine called (logged and swallowed, as Unity does).</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

        /// <summary>Destroys every live object but the DontDestroyOnLoad ones, builds the scene, then wakes what it built.</summary>
        public static void LoadScene(string name)
        {
            Action build;
            if (!_scenes.TryGetValue(name, out build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (GameObject root in _roots.ToArray()) if (!root._dontDestroy) DestroyNow(root);
            _building = true;
            try { build(); }
            finally { _building = false; }
            GameObject[] built = _dormant.ToArray();
            _dormant.Clear();
            foreach (GameObject go in built) go._dormant = false;
            var set = new HashSet<GameObject>(built);
            foreach (GameObject go in built)
            {
                Transform p = go.transform._parent;
                if (!go._destroyed && (p == null || !set.Contains(p._gameObject))) Activate(go);
            }
        }

        /// <summary>Marks the object and its children as a prefab template: never wakes, never updated, not found; Instantiate copies it.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            if (root.transform._parent != null) root.transform._parent._children.Remove(root.transform);
            root.transform._parent = null;
            _roots.Remove(root);
            MarkPrefab(root);
            return root;
        }

        static void MarkPrefab(GameObject go)
        {
            go._isPrefab = true;
            foreach (Transform c in go.transform._children) MarkPrefab(c._gameObject);
        }

        public static IEnumerable<GameObject> Roots { get { return _roots.Where(g => g.IsLive).ToArray(); } }

        /// <summary>Runs frames of the given length until the given time has passed.</summary>
        public static void Advance(float seconds, float frame = 0.05f)
        {
            double end = _time + seconds;
            while (_time + Eps < end) Frame((float)Math.Min(frame, end - _time));
        }

        public static void Frame(float dt)
        {
            _frame++;
            _inFrame = true;
            try
            {
                _time += dt;
                _deltaTime = dt;
                foreach (MonoBehaviour mb in Collect(m => m._awoken && !m._started && m._onEnabled))
                {
                    if (mb._started || !Runs(mb)) continue;
                    mb._started = true;
                    Call(mb, "Start");
                }
                // Unity stops this catch-up at Time.maximumDeltaTime. Here every fixed step that
                // fits into the elapsed time runs in the same frame, however long dt is.
                while (_fixedTime + Time.fixedDeltaTime <= _time + Eps)
                {
                    _fixedTime += Time.fixedDeltaTime;
                    _deltaTime = Time.fixedDeltaTime;
                    RunAll("FixedUpdate");
                }
                _deltaTime = dt;
                RunAll("Update");
                iTween.UpdateAll(dt);
                StepCoroutines(false);
                RunInvokes();
                RunAll("LateUpdate");
                _inEndOfFrame = true;
                StepCoroutines(true);
                _inEndOfFrame = false;
                if (_pendingScene != null)
                {
                    string scene = _pendingScene;
                    AsyncOperation op = _pendingOp;
                    _pendingScene = null;
                    _pendingOp = null;
                    LoadScene(scene);
                    op.isDone = true;
                }
                while (_toDestroy.Count > 0)
                {
                    Object[] list = _toDestroy.ToArray();
                    _toDestroy.Clear();
                    foreach (Object o in list) DestroyNow(o);
                }
            }
            finally { _inFrame = false; _inEndOfFrame = false; }
        }

        /// <summary>OnApplicationQuit on every live script.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Collect(m => m._awoken)) if (!mb._destroyed) Call(mb, "OnApplicationQuit");
        }

        /// <summary>Drops everything at once (no callbacks), including DontDestroyOnLoad objects; resets time, tweens, pending loads.</summary>
        public static void Reset()
        {
            foreach (GameObject root in _roots.ToArray()) MarkDestroyed(root);
            foreach (GameObject go in _dormant) MarkDestroyed(go);
            _roots.Clear();
            _dormant.Clear();
            _toDestroy.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _pendingScene = null;
            _pendingOp = null;
            _building = false;
            _time = _fixedTime = 0;
            _deltaTime = 0;
            _frame = 0;
            Errors.Clear();
            iTween.Clear();
            PlayerPrefs.Forget();
            TalkingDataGA.events.Clear();
            APaymentHelperCall.ResetForTest();
        }

        /// <summary>IPointerDownHandler of the object (or of its nearest parent that has one).</summary>
        public static void PointerDown(GameObject go) { Pointer<IPointerDownHandler>(go, h => h.OnPointerDown(new PointerEventData())); }

        public static void PointerUp(GameObject go) { Pointer<IPointerUpHandler>(go, h => h.OnPointerUp(new PointerEventData())); }

        /// <summary>A tap on the object's collider: OnMouseDown on its scripts.</summary>
        public static void Tap(GameObject go) { go.SendMessage("OnMouseDown"); }

        static void Pointer<T>(GameObject go, Action<T> send)
        {
            for (Transform t = go.transform; t != null; t = t._parent)
            {
                var handlers = t._gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers) send(h);
                return;
            }
        }

        internal static void LoadLater(string name, AsyncOperation op)
        {
            _pendingScene = name;
            _pendingOp = op;
        }

        // ---- lifecycle ----

        static bool Runs(MonoBehaviour mb) { return !mb._destroyed && mb.enabled && mb._gameObject.IsLive && mb._gameObject.activeInHierarchy; }

        internal static void Activate(GameObject go)
        {
            if (!go.IsLive || !go.activeInHierarchy) return;
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb._destroyed) continue;
                if (!mb._awoken)
                {
                    mb._awoken = true;
                    Call(mb, "Awake");
                }
                if (!go.activeInHierarchy) return;
                if (mb.enabled && !mb._onEnabled && !mb._destroyed)
                {
                    mb._onEnabled = true;
                    Call(mb, "OnEnable");
                }
                if (!go.activeInHierarchy) return;
            }
            foreach (Transform child in go.transform._children.ToArray()) if (child._gameObject._activeSelf) Activate(child._gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb._destroyed) continue;
                StopCoroutines(mb, null);
                if (mb._onEnabled)
                {
                    mb._onEnabled = false;
                    Call(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform._children.ToArray()) if (child._gameObject._activeSelf) Deactivate(child._gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.IsLive) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        internal static void Added(MonoBehaviour mb)
        {
            GameObject go = mb._gameObject;
            if (!go.IsLive || !go.activeInHierarchy) return;
            mb._awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb._destroyed && go.activeInHierarchy && !mb._onEnabled)
            {
                mb._onEnabled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb._gameObject.IsLive || !mb._gameObject.activeInHierarchy || mb._destroyed) return;
            if (!mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb._onEnabled)
            {
                mb._onEnabled = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.enabled && mb._onEnabled)
            {
                mb._onEnabled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj is null || obj._destroyed || _toDestroy.Contains(obj)) return;
            _toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            if (obj is GameObject go)
            {
                if (go.IsLive && go.activeInHierarchy) Deactivate(go);
                if (go.IsLive) CallOnDestroy(go);
                Transform t = go.transform;
                if (t._parent != null) t._parent._children.Remove(t); else _roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                // Unity refuses to destroy a Transform and logs an error. This stub returns
                // without any message.
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, null);
                    if (mb._onEnabled) { mb._onEnabled = false; Call(mb, "OnDisable"); }
                    if (mb._awoken) Call(mb, "OnDestroy");
                }
                c._gameObject._components.Remove(c);
                c._destroyed = true;
            }
            else obj._destroyed = true;
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go._components.ToArray()) if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed) Call(mb, "OnDestroy");
            foreach (Transform child in go.transform._children.ToArray()) CallOnDestroy(child._gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go._destroyed = true;
            foreach (Component c in go._components) c._destroyed = true;
            foreach (Transform child in go.transform._children) MarkDestroyed(child._gameObject);
        }

        // ---- iteration ----

        static List<MonoBehaviour> Collect(Func<MonoBehaviour, bool> pred)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject root in _roots.ToArray()) Walk(root, list, pred);
            return list;
        }

        static void Walk(GameObject go, List<MonoBehaviour> list, Func<MonoBehaviour, bool> pred)
        {
            if (!go.IsLive || !go._activeSelf) return;
            foreach (Component c in go._components) if (c is MonoBehaviour mb && !mb._destroyed && pred(mb)) list.Add(mb);
            foreach (Transform child in go.transform._children) Walk(child._gameObject, list, pred);
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            var list = new List<Component>();
            foreach (GameObject root in _roots.ToArray()) WalkAll(root, list);
            return list;
        }

        static void WalkAll(GameObject go, List<Component> list)
        {
            if (!go.IsLive || !go._activeSelf) return;
            foreach (Component c in go._components) if (!c._destroyed) list.Add(c);
            foreach (Transform child in go.transform._children) WalkAll(child._gameObject, list);
        }

        static void RunAll(string method)
        {
            foreach (MonoBehaviour mb in Collect(m => m._started && m.enabled && Method(m.GetType(), method) != null))
                if (mb._started && Runs(mb)) Call(mb, method);
        }

        // ---- reflection calls ----

        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (_methods.TryGetValue((type, name), out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
            _methods[(type, name)] = m;
            return m;
        }

        /// <summary>The method SendMessage calls: one taking the value if there is a value it accepts, else one without parameters.</summary>
        internal static MethodInfo MessageMethod(Type type, string name, object value)
        {
            if (value != null)
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name != name) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) return m;
                    }
            }
            return Method(type, name);
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m != null) Call(mb, m, null);
        }

        internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                // Any method the engine calls is started as a coroutine here when it returns an
                // IEnumerator, and that includes Awake, OnEnable and OnDisable. Unity runs Awake
                // as a plain method and never as a coroutine.
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e.ToString());
            Console.Error.WriteLine("Exception: " + e);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner._gameObject.IsLive || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = owner, _root = routine };
            co._stack.Push(routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator root)
        {
            foreach (Coroutine co in _coroutines) if (co._owner == owner && (root == null || co._root == root)) co._done = true;
        }

        static void Step(Coroutine co)
        {
            co._wait = null;
            co._eofFrame = -1;
            while (!co._done)
            {
                IEnumerator top = co._stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); co._done = true; break; }
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) co._done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co._stack.Push(nested); continue; }
                co._readyFrame = _frame + 1;
                co._wait = y;
                if (y is WaitForSeconds w) co._resumeAt = _time + w._seconds;
                else if (y is WaitForEndOfFrame) co._eofFrame = _inFrame && !_inEndOfFrame ? _frame : _frame + 1;
                return;
            }
            _coroutines.Remove(co);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._done) { _coroutines.Remove(co); continue; }
                MonoBehaviour owner = co._owner;
                if (owner._destroyed || !owner._gameObject.activeInHierarchy) { co._done = true; _coroutines.Remove(co); continue; }
                if (endOfFrame != (co._wait is WaitForEndOfFrame)) continue;
                if (endOfFrame) { if (co._eofFrame <= _frame) Step(co); continue; }
                if (_frame < co._readyFrame) continue;
                object y = co._wait;
                if (y is WaitForSeconds && _time + Eps < co._resumeAt) continue;
                if (y is AsyncOperation op && !op.isDone) continue;
                if (y is Coroutine other && !other._done) continue;
                if (y is WWW www) www.Wait();
                Step(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) { _invokes.Add((owner, method, _time + delay)); }

        static void RunInvokes()
        {
            foreach (var inv in _invokes.ToArray())
            {
                if (inv.at > _time + Eps) continue;
                _invokes.Remove(inv);
                if (!inv.owner._destroyed) Call(inv.owner, inv.method);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Unity can also instantiate other Objects, such as assets. This stub accepts only a
            // GameObject or a component and throws for anything else.
            if (src == null) throw new ArgumentException("Only GameObjects and components can be instantiated here.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(src, null, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from) Cloner.CopyFields(from, (Component)pair.Value, map);
            copy.name = src.name + "(Clone)";
            copy.transform.localPosition = position ?? src.transform.position;
            copy.transform.localRotation = rotation ?? src.transform.rotation;
            _roots.Add(copy);
            if (!_building) Activate(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false, src.transform is RectTransform);
            go._activeSelf = src._activeSelf;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null)
            {
                go.transform._parent = parent;
                parent._children.Add(go.transform);
            }
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc._gameObject = go;
                go._components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform._children) CloneTree(child._gameObject, go.transform, map);
            return go;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal double _resumeAt;
        internal int _readyFrame, _eofFrame = -1;
        internal bool _done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Unity reports loading progress in steps and holds it at 0.9 while scene activation is
        /// not allowed. This stub gives only 0 until the load has run, and 1 after that.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
