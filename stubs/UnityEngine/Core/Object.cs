// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour and ScriptableObject
// (Unity engine, not available here): a small working object model driven by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A small working object model: each object gets a number from a static counter, and a
    /// destroyed flag makes the equality operators and the bool conversion treat a destroyed object
    /// as null. Destruction, cloning, lookups, activation changes and message calls are all handed
    /// to EngineLoop. A GameObject keeps its components in a list whose first entry is always its
    /// Transform or RectTransform, and lookups skip components marked destroyed.
    /// </summary>
    public class Object
    {
        private static int s_nextId;
        private string _name = "";
        internal bool destroyed;
        private readonly int _id = ++s_nextId;

        public virtual string name { get { return _name; } set { _name = value; } }
        public int GetInstanceID() { return _id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return _id; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineLoop.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }
        /// <summary>
        /// The allowDestroyingAssets argument is ignored here and the object is always destroyed,
        /// unlike Unity, which refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else go.MarkDontDestroy();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)EngineLoop.Clone(original, null, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EngineLoop.Clone(original, parent, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)EngineLoop.Clone(original, parent, null, null, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)EngineLoop.Clone(original, null, position, rotation, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)EngineLoop.Clone(original, parent, position, rotation, false); }
        public static Object Instantiate(Object original) { return EngineLoop.Clone(original, null, null, null, false); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineLoop.Clone(original, null, position, rotation, false); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return EngineLoop.Clone(original, parent, position, rotation, false); }
        public static Object Instantiate(Object original, Transform parent) { return EngineLoop.Clone(original, parent, null, null, false); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { return (T)EngineLoop.FindObjects(typeof(T), includeInactive).FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return EngineLoop.FindObjects(type, false).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return EngineLoop.FindObjects(typeof(T), false).Cast<T>().ToArray(); }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object { return EngineLoop.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) { return EngineLoop.FindObjects(type, false).ToArray(); }
    }

    /// <summary>
    /// Only the combined HideFlags values are declared in this stub; Unity also defines the single
    /// flags such as HideInInspector, NotEditable and DontSaveInEditor.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool wasActive;            // activeInHierarchy as last announced to the behaviours
        internal bool dontDestroy;
        internal bool isAsset;              // prefab template: in no scene, receives no messages
        internal int sceneHandle;
        private int _layer;
        private string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            EngineLoop.Register(this);
            components.Add(transformOrRect(types));
            components[0].Attach(this);
            foreach (Type t in types) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
            EngineLoop.RefreshActivation(this);
        }

        private static Transform transformOrRect(Type[] types)
        {
            return types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public int layer { get { return _layer; } set { _layer = value; } }
        public string tag { get { return _tag; } set { _tag = value; } }
        public bool isStatic { get; set; }
        public HideFlags hideFlags { get; set; }
        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(sceneHandle); } }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            EngineLoop.RefreshActivation(this);
        }

        public bool CompareTag(string t) { return _tag == t; }

        internal void MarkDontDestroy()
        {
            foreach (Transform t in transform.SelfAndDescendants()) { t.gameObject.dontDestroy = true; t.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle; }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null && !r.IsAbstract) AddComponent(r);
            Component c = (Component)Activator.CreateInstance(type, true);
            components.Add(c);
            c.Attach(this);
            EngineLoop.FillDefaults(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        /// <summary>
        /// The options argument is ignored here, so no error is reported when no component has the
        /// method, unlike Unity, which logs an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) EngineLoop.CallMessage(mb, methodName, value == null ? null : new[] { value });
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                // A path is matched here only as a text suffix of the transform path after any
                // leading slash is trimmed, so a leading slash does not tie the search to a root
                // object as it does in Unity.
                if (name.Contains("/") ? go.transform.Path().EndsWith(name.TrimStart('/')) : go.name == name) return go;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) { return EngineLoop.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.CompareTag(tag)); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineLoop.LiveObjects().Where(g => g.activeInHierarchy && g.CompareTag(tag)).ToArray(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        private GameObject _gameObject;
        internal void Attach(GameObject go) { _gameObject = go; }

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject?.transform; } }
        public override string name { get { return _gameObject != null ? _gameObject.name : base.name; } set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        public bool CompareTag(string t) { return _gameObject.CompareTag(t); }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return _gameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool awoken;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                EngineLoop.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<EngineLoop.Invocation> invokes = new List<EngineLoop.Invocation>();

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = EngineLoop.CallMessage(this, methodName, value == null ? null : new[] { value });
            return StartCoroutine((IEnumerator)r);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.Routine == routine) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.MethodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { invokes.Add(new EngineLoop.Invocation(methodName, Time.time + time, -1)); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add(new EngineLoop.Invocation(methodName, Time.time + time, repeatRate)); }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.Method == methodName); }
        public bool IsInvoking() { return invokes.Count > 0; }
        public bool IsInvoking(string methodName) { return invokes.Any(i => i.Method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            EngineLoop.FillDefaults(so);
            EngineLoop.CallMessage(so, "Awake", null);
            EngineLoop.CallMessage(so, "OnEnable", null);
            return so;
        }
    }
}
