// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform and the MonoBehaviour lifecycle) for running the game's scripts on .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return (T)(Object)Scene.Clone(go, parent);
            // Only a GameObject can be cloned in this stub, and anything else throws. Unity can
            // also instantiate a component, which clones its whole object, or an asset such as a
            // ScriptableObject.
            throw new NotSupportedException("Instantiate of " + original.GetType().Name);
        }

        /// <summary>
        /// This stub does nothing here. In Unity, the object is kept when another scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// In this stub the object goes at once and no OnDisable or OnDestroy is called. Unity runs
        /// those callbacks and removes the object only at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Scene.Destroy(go);
            else if (obj is Transform) return;   // as in Unity, a transform goes only with its object
            else if (obj is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
            else if (obj != null) obj.destroyed = true;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool placeholder;   // stands for a prefab part: Find and GetComponent make what is missing
        internal bool sceneRoot;     // a root object of the scene (prefab assets are not)
        private bool _active = true;
        private readonly RectTransform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // Every object here gets a RectTransform. In Unity only UI objects have one, and other
            // objects get a plain Transform.
            _transform = new RectTransform();
            _transform.Attach(this);
            components.Add(_transform);
            if (inScene) Scene.AddRoot(this);
        }

        public GameObject gameObject => this;
        public Transform transform => _transform;
        public bool activeSelf => _active;
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = _transform; t != null; t = t.parent)
                {
                    if (!t.gameObject._active) return false;
                    if (t.parent == null) return t.gameObject.sceneRoot;
                }
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            // Activation here runs only Awake on behaviours not yet awoken. Unity also calls
            // OnEnable on activation and OnDisable on deactivation, and neither happens in this
            // stub.
            if (value) Scene.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return _transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Scene.behaviours.Add(mb);
                // Awake runs at once, as in Unity, but this stub never follows it with OnEnable.
                if (activeInHierarchy) Scene.Awake(mb);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(type);
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            foreach (Component c in go.components) if (c is T t) list.Add(t);
            foreach (Transform child in go._transform.children)
                if (includeInactive || child.gameObject._active) Collect(child.gameObject, list, includeInactive);
        }

        /// Calls the method named methodName (public or not, with or without the argument) on every component.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool found = false;
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = Scene.FindMethod(c.GetType(), methodName, value?.GetType(), true);
                if (m == null) continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                Scene.Invoke(m, c, ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// Finds an active object by name anywhere in the scene ("a/b" walks a path from a root).
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                GameObject go = Scene.FindPath(name.TrimStart('/'));
                return go != null && go.activeInHierarchy ? go : null;
            }
            foreach (GameObject root in Scene.roots.ToArray())
            {
                GameObject hit = FindActive(root, name);
                if (hit != null) return hit;
            }
            return null;
        }

        private static GameObject FindActive(GameObject go, string name)
        {
            if (!go._active) return null;
            if (go.name == name) return go;
            foreach (Transform child in go._transform.children)
            {
                GameObject hit = FindActive(child.gameObject, name);
                if (hit != null) return hit;
            }
            return null;
        }
    }

    public abstract class Component : Object
    {
        private GameObject _gameObject;
        internal void Attach(GameObject go) => _gameObject = go;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => _gameObject.SendMessage(methodName, value);
    }

    public abstract class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public abstract class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 position
        {
            // Position here is only the sum of the parents' local positions. Unity's world
            // position also applies each parent's rotation and scale.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent) return;
            Vector3 world = position;
            if (_parent != null) _parent.children.Remove(this);
            else if (gameObject.sceneRoot) Scene.roots.Remove(gameObject);
            gameObject.sceneRoot = false;
            _parent = parent;
            if (parent != null) parent.children.Add(this);
            else Scene.AddRoot(gameObject);
            // Only the world position is restored here. With worldPositionStays, Unity keeps the
            // world rotation and scale as well.
            if (worldPositionStays) position = world;
            Scene.Wake(gameObject);
        }

        /// Finds a descendant by "a/b/c" path (inactive ones too). Under a placeholder the missing ones are made.
        public Transform Find(string path)
        {
            Transform t = this;
            if (string.IsNullOrEmpty(path)) return t;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if (next == null)
                {
                    if (!t.gameObject.placeholder) return null;
                    var go = new GameObject(part, false) { placeholder = true };
                    go.transform.SetParentRaw(t);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }

        internal void SetParentRaw(Transform parent) { _parent = parent; parent?.children.Add(this); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    /// The scene: root objects, every behaviour in creation order, and the lifecycle calls.
    internal static class Scene
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static void AddRoot(GameObject go) { go.sceneRoot = true; roots.Add(go); }

        internal static void Clear()
        {
            foreach (GameObject root in roots.ToArray()) Destroy(root);
            roots.Clear();
            foreach (MonoBehaviour mb in behaviours) mb.destroyed = true;
            behaviours.Clear();
        }

        internal static void Destroy(GameObject go)
        {
            if (go.destroyed) return;
            Transform t = go.transform;
            if (t.parent != null) t.parent.children.Remove(t);
            else roots.Remove(go);
            MarkDestroyed(go);
            behaviours.RemoveAll(b => b.destroyed);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// Runs Awake on every not yet awoken behaviour of the subtree that is active in the hierarchy.
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) Awake(mb);
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void Call(MonoBehaviour mb, string method, object arg = null)
        {
            MethodInfo m;
            var key = (mb.GetType(), method);
            if (!cache.TryGetValue(key, out m)) cache[key] = m = FindMethod(mb.GetType(), method, arg?.GetType(), false);
            if (m != null) Invoke(m, mb, arg == null ? null : new[] { arg });
        }

        /// The most-derived method of that name. Strict (lifecycle): exactly no parameter, or one taking argType.
        /// Loose (SendMessage): one taking the argument is preferred, else one without (or the other way round).
        internal static MethodInfo FindMethod(Type type, string name, Type argType, bool loose)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) none = m;
                    else if (ps.Length == 1 && (argType == null || ps[0].ParameterType.IsAssignableFrom(argType))) one = m;
                }
                MethodInfo first = argType != null ? one : none, second = argType != null ? none : one;
                if (first != null) return first;
                if (loose && second != null) return second;
            }
            return null;
        }

        internal static void Invoke(MethodInfo m, object target, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static GameObject FindPath(string path)
        {
            string[] parts = path.Split('/', 2);
            foreach (GameObject root in roots)
            {
                if (root.name != parts[0]) continue;
                if (parts.Length == 1) return root;
                Transform t = root.transform;
                foreach (string part in parts[1].Split('/'))
                {
                    Transform next = null;
                    foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                    t = next;
                    if (t == null) break;
                }
                if (t != null) return t.gameObject;
            }
            return null;
        }

        /// Copies names, active flags, placeholder flags, local placement and component types (not their fields).
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject copy = Copy(original, parent);
            copy.name = original.name + "(Clone)";
            if (parent == null) AddRoot(copy);
            Wake(copy);
            return copy;
        }

        private static GameObject Copy(GameObject src, Transform parent)
        {
            var go = new GameObject(src.name, false) { placeholder = src.placeholder };
            if (!src.activeSelf) go.SetActive(false);
            var st = (RectTransform)src.transform;
            var dt = (RectTransform)go.transform;
            dt.localPosition = st.localPosition; dt.localScale = st.localScale; dt.localRotation = st.localRotation; dt.sizeDelta = st.sizeDelta;
            dt.SetParentRaw(parent);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                // Unity's Instantiate copies the serialized field values of each component. Here
                // each copy is a fresh instance with default fields, and only enabled is carried
                // over.
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(go);
                go.components.Add(n);
                if (n is Behaviour b) b.enabled = ((Behaviour)c).enabled;
                if (n is MonoBehaviour mb) behaviours.Add(mb);
            }
            foreach (Transform child in src.transform.children) Copy(child.gameObject, dt);
            return go;
        }
    }
}
