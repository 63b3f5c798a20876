// Stand-in for UnityEngine.Debug, PlayerPrefs, Application, Resources, TextAsset and Input (Unity engine, not
// available here): logs to the error stream, PlayerPrefs in a JSON file under persistentDataPath, Resources from the
// output's Resources/ folder and the host's registered assets, and the pointer state that the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Where logs go; the host and tests may redirect it.</summary>
        public static TextWriter Output = Console.Error;
        /// <summary>
        /// Always false in this stub, unlike Unity, where it is true in the editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Output.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Output.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Output.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Output.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        /// <summary>
        /// The DrawRay and DrawLine overloads draw nothing in this stub, unlike Unity, which shows
        /// the lines in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> s_values;
        private static string s_path;
        private static bool s_dirty;

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_values == null || s_path != path)
                {
                    s_path = path;
                    s_values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
                }
                return s_values;
            }
        }

        private static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); s_dirty = true; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) s_dirty = true; }
        public static void DeleteAll() { Values.Clear(); s_dirty = true; }
        public static void Save() { s_dirty = true; Flush(); }

        internal static void Flush()
        {
            if (!s_dirty || s_values == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(s_path));
            File.WriteAllText(s_path, JsonSerializer.Serialize(s_values));
            s_dirty = false;
        }

        internal static void Reload() { Flush(); s_values = null; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        private static string s_dataPath;

        /// <summary>Set by the host (a folder beside the program unless an argument or variable names another).</summary>
        public static string persistentDataPath
        {
            get { return s_dataPath ?? Path.Combine(AppContext.BaseDirectory, "PersistentData"); }
            set { s_dataPath = value; Directory.CreateDirectory(value); }
        }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// Both identifier and productName are fixed strings in this stub, unlike Unity, which
        /// returns the values from the player settings.
        /// </summary>
        public static string identifier { get { return "com.local.game"; } }
        public static string productName { get { return "Game"; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Stays true even when platform is set to a desktop value, unlike Unity, which derives it
        /// from the platform the game runs on.
        /// </summary>
        public static bool isMobilePlatform { get { return true; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = 60;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>The last address that OpenURL was asked to open.</summary>
        public static string LastOpenedUrl { get; private set; }

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>
        /// Only records and prints the address, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { LastOpenedUrl = url; Console.WriteLine("OpenURL: " + url); }
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            delegateMethod?.Invoke("", false, "Advertising identifier not available");
            return false;
        }
        /// <summary>
        /// Broadcasts OnApplicationQuit and saves PlayerPrefs but leaves the process running,
        /// unlike Unity, which shuts the player down.
        /// </summary>
        public static void Quit() { EngineLoop.Broadcast("OnApplicationQuit"); PlayerPrefs.Save(); }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { _bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return _bytes; } }
        public override string ToString() { return text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The host registers prefabs and serialized assets under their Resources path.</summary>
        public static void Register(string path, Object asset) { s_assets[path] = asset; }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            if (s_assets.TryGetValue(path, out Object registered) && type.IsInstanceOfType(registered)) return registered;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(path);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            // For any other concrete Object type this stub makes a new instance named after the
            // path, even when no asset exists there, unlike Unity, which returns null for a
            // missing asset.
            if (typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract && !typeof(Component).IsAssignableFrom(type)
                && type != typeof(GameObject) && type != typeof(TextAsset) && !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Object art = (Object)Activator.CreateInstance(type, true);
                art.name = path;
                return art;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Matches registered keys by plain prefix, so "Level" also picks up "Level2/...",
            // unlike Unity, which loads the assets in the folder or file at the path.
            return s_assets.Where(p => p.Key.StartsWith(path, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).OfType<T>().ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The request is complete before it is returned, unlike Unity, which finishes loading
            // over later frames.
            ResourceRequest r = new ResourceRequest { asset = Load(path, type) };
            r.Complete();
            return r;
        }

        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
        public static void UnloadAsset(Object asset) { }

        private static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B = 98, C = 99, D = 100, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftAlt = 308
    }

    public static class Input
    {
        private enum Phase { None, Down, Held, Up }
        private static Phase s_phase;
        private static GameObject s_pending;
        private static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();

        /// <summary>The object that the host's tap presses (the pointer's ray hits it alone); null when nothing is pressed.</summary>
        public static GameObject PointerTarget { get; private set; }
        public static Vector3 mousePosition { get; set; } = new Vector3(540f, 960f, 0f);
        public static Vector3 acceleration { get { return Vector3.zero; } }
        /// <summary>
        /// There is never any touch in this stub, unlike Unity, which reports the real touches;
        /// presses come only through Press as mouse button 0.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static bool touchSupported { get { return false; } }
        public static bool multiTouchEnabled { get; set; }
        public static bool anyKeyDown { get { return s_phase == Phase.Down || s_keysDown.Count > 0; } }

        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

        /// <summary>Presses the pointer on target during the next frame and releases it in the frame after.</summary>
        public static void Press(GameObject target) { s_pending = target; }
        /// <summary>Presses a key (the device's back key is Escape) during the next frame.</summary>
        public static void PressKey(KeyCode key) { s_pendingKeys.Add(key); }

        public static bool GetMouseButtonDown(int button) { return button == 0 && s_phase == Phase.Down; }
        public static bool GetMouseButton(int button) { return button == 0 && (s_phase == Phase.Down || s_phase == Phase.Held); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_phase == Phase.Up; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        /// <summary>
        /// True only in the frame after PressKey, unlike Unity, where it stays true for as long as
        /// the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return s_keysDown.Contains(key); }
        /// <summary>
        /// GetKeyUp, GetButtonDown and GetAxis return fixed values in this stub, unlike Unity,
        /// which reports the real input.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetButtonDown(string name) { return false; }
        public static float GetAxis(string name) { return 0f; }

        internal static void BeginFrame()
        {
            s_keysDown.Clear();
            s_keysDown.UnionWith(s_pendingKeys);
            s_pendingKeys.Clear();
            if (s_pending != null) { PointerTarget = s_pending; s_pending = null; s_phase = Phase.Down; }
        }

        internal static void EndFrame()
        {
            if (s_phase == Phase.Down) s_phase = Phase.Up;
            else if (s_phase == Phase.Up) { s_phase = Phase.None; PointerTarget = null; }
        }
    }
}
