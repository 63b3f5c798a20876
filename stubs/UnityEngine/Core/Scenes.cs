// Stand-in for UnityEngine.SceneManagement, UnityEngine.Events and Unity's attributes (Unity engine, not available
// here): scenes are built by name through the host's registry; events hold and fire their listeners.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        private readonly int _handle;
        internal Scene(int handle) { _handle = handle; }
        public int handle { get { return _handle; } }
        public string name { get { return SceneManager.NameOf(_handle); } }
        public int buildIndex { get { return SceneManager.BuildIndexOf(name); } }
        public bool isLoaded { get { return _handle != 0 && (_handle == SceneManager.ActiveHandle || _handle == SceneManager.DontDestroyHandle); } }
        public bool IsValid() { return _handle != 0; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = _handle;
            return EngineLoop.LiveObjects().Where(g => g.sceneHandle == h && g.transform.parent == null).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a._handle == b._handle; }
        public static bool operator !=(Scene a, Scene b) { return a._handle != b._handle; }
        public override bool Equals(object o) { return o is Scene s && s._handle == _handle; }
        public override int GetHashCode() { return _handle; }
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;
        private static readonly List<KeyValuePair<string, Action>> s_registry = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<int, string> s_names = new Dictionary<int, string> { { DontDestroyHandle, "DontDestroyOnLoad" } };
        private static int s_nextHandle = 1;
        private static int s_loadingHandle;
        private static string s_pending;
        private static AsyncOperation s_pendingOp;

        internal static int ActiveHandle { get; private set; }
        internal static int LoadingOrActiveHandle { get { return s_loadingHandle != 0 ? s_loadingHandle : ActiveHandle; } }

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>The host's scene registry: the builder makes the scene's objects; order gives the build index.</summary>
        public static void Register(string name, Action build)
        {
            s_registry.RemoveAll(p => p.Key == name);
            s_registry.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static string NameOf(int handle) { return s_names.TryGetValue(handle, out string n) ? n : ""; }
        internal static int BuildIndexOf(string name) { return s_registry.FindIndex(p => p.Key == name); }

        /// <summary>
        /// Counts at most one scene in this stub, unlike Unity, which counts every loaded scene,
        /// additive ones included.
        /// </summary>
        public static int sceneCount { get { return ActiveHandle == 0 ? 0 : 1; } }
        public static int sceneCountInBuildSettings { get { return s_registry.Count; } }
        public static Scene GetActiveScene() { return new Scene(ActiveHandle); }
        /// <summary>
        /// Ignores index and returns the active scene.
        /// </summary>
        public static Scene GetSceneAt(int index) { return new Scene(ActiveHandle); }
        public static Scene GetSceneByName(string name) { return NameOf(ActiveHandle) == name ? new Scene(ActiveHandle) : new Scene(0); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(s_registry[sceneBuildIndex].Key); }
        /// <summary>
        /// The mode is ignored: an Additive load still unloads the old scene and sceneLoaded
        /// reports Single, unlike Unity, which keeps the loaded scenes.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (BuildIndexOf(sceneName) < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return; }
            s_pending = sceneName;
            s_pendingOp = null;
            // Outside a frame the scene is built at once, unlike Unity, which finishes loading in
            // the next frame; inside a frame the load waits for ProcessPending.
            if (!EngineLoop.InFrame) ProcessPending();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(s_registry[sceneBuildIndex].Key); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation { progress = 0.9f };
            if (BuildIndexOf(sceneName) < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded"); return op; }
            s_pending = sceneName;
            s_pendingOp = op;
            return op;
        }

        internal static void ProcessPending()
        {
            if (s_pending == null || (s_pendingOp != null && !s_pendingOp.allowSceneActivation)) return;
            string name = s_pending; AsyncOperation op = s_pendingOp;
            s_pending = null; s_pendingOp = null;
            Scene old = GetActiveScene();
            foreach (GameObject root in old.GetRootGameObjects()) EngineLoop.DestroyNow(root);
            if (old.IsValid()) { sceneUnloaded?.Invoke(old); s_names.Remove(old.handle); }
            int handle = s_nextHandle++;
            s_names[handle] = name;
            s_loadingHandle = handle;
            try { EngineLoop.BuildScene(s_registry[BuildIndexOf(name)].Value, () => { ActiveHandle = handle; s_loadingHandle = 0; return new Scene(handle).GetRootGameObjects(); }); }
            finally { s_loadingHandle = 0; ActiveHandle = handle; }
            Time.LevelLoaded();
            activeSceneChanged?.Invoke(old, GetActiveScene());
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
            op?.Complete();
        }

        internal static void ResetState()
        {
            s_pending = null; s_pendingOp = null; ActiveHandle = 0; s_loadingHandle = 0;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which counts listeners set in the Inspector.
        /// </summary>
        public int GetPersistentEventCount() { return 0; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in _listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _listeners.Remove(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in _listeners.ToArray()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        private readonly List<UnityAction<T0, T1>> _listeners = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { _listeners.Remove(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in _listeners.ToArray()) a(arg0, arg1); }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    /// <summary>
    /// These attributes ignore their arguments here, unlike Unity, whose editor uses them to lay
    /// out the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}
