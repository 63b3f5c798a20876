// Stand-in for the Unity player's loop (Unity engine, not available here): object registry, MonoBehaviour
// messages found by reflection, coroutines, Invoke, end-of-frame destruction, Instantiate's cloning and the
// scene loader's filling of unassigned serialized fields. The host and the tests step it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Every scene object sits in one registry list, which LiveObjects prunes of destroyed objects
    /// and assets, and messages, object searches and coroutine owners are all reached through it. A
    /// suppression counter, raised while a scene is built or an object cloned, holds back Awake,
    /// OnEnable and OnDisable; RefreshActivation then compares each object's activeInHierarchy with
    /// wasActive and sends what is owed. Step runs a frame in a fixed order after advancing Time,
    /// and lookups of message methods and of GetComponent uses are cached per type.
    /// </summary>
    public static class EngineLoop
    {
        internal sealed class Invocation
        {
            public readonly string Method; public float At; public readonly float Repeat;
            public Invocation(string method, float at, float repeat) { Method = method; At = at; Repeat = repeat; }
        }

        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> s_toDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        private static int s_suppress;
        private static float s_fixedTime;
        private static int s_assetScope;
        private static HashSet<Component> s_sceneInstances;

        /// <summary>Exceptions thrown by the game's code inside messages and coroutines (logged, as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool InFrame { get; private set; }

        // ---------------------------------------------------------------- registry
        internal static void Register(GameObject go)
        {
            if (s_assetScope > 0) { go.isAsset = true; return; }
            go.sceneHandle = SceneManager.LoadingOrActiveHandle;
            s_objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            s_objects.RemoveAll(g => g.destroyed || g.isAsset);
            return s_objects.ToArray();
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>Everything a prefab builder creates inside this scope is an asset: in no scene, given no messages.</summary>
        public static IDisposable AssetScope() { s_assetScope++; return new Scope(() => s_assetScope--); }

        private sealed class Scope : IDisposable
        {
            private Action _end; public Scope(Action end) { _end = end; }
            public void Dispose() { _end?.Invoke(); _end = null; }
        }

        internal static void SetAssetTree(Transform root, bool asset)
        {
            foreach (Transform t in root.SelfAndDescendants())
            {
                GameObject go = t.gameObject;
                if (go.isAsset == asset) continue;
                go.isAsset = asset;
                if (asset) s_objects.Remove(go); else { s_objects.Add(go); }
            }
        }

        // ---------------------------------------------------------------- messages
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            string key = type.FullName + "::" + name + "/" + argc;
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }

        /// <summary>Calls a message by name at any access level; an exception is logged and kept, as the player does.</summary>
        public static object CallMessage(object target, string name, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) return null;
            try
            {
                object r = m.Invoke(target, args);
                // Unlike Unity, where Start may be a coroutine but Awake and OnEnable may not, an
                // Awake or OnEnable that returns IEnumerator is run as one here.
                if (r is IEnumerator e && target is MonoBehaviour mb && (name == "Start" || name == "OnEnable" || name == "Awake")) { mb.StartCoroutine(e); return null; }
                return r;
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException ?? ex); return null; }
        }

        public static void Report(Exception ex)
        {
            Exceptions.Add(ex);
            Debug.LogException(ex);
        }

        internal static void RefreshActivation(GameObject root)
        {
            if (s_suppress > 0 || root.isAsset) return;
            foreach (Transform t in root.transform.SelfAndDescendants())
            {
                GameObject go = t.gameObject;
                bool now = go.activeInHierarchy;
                if (now == go.wasActive) continue;
                go.wasActive = now;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is Behaviour b) || c.destroyed) continue;
                    if (now)
                    {
                        if (!b.awoken) { b.awoken = true; CallMessage(b, "Awake", null); }
                        if (b.enabledValue && !b.destroyed && go.activeInHierarchy) CallMessage(b, "OnEnable", null);
                    }
                    else if (b.awoken)
                    {
                        if (b.enabledValue) CallMessage(b, "OnDisable", null);
                        if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (s_suppress > 0 || !(c is Behaviour b) || !c.gameObject.wasActive) return;
            b.awoken = true;
            CallMessage(b, "Awake", null);
            if (b.enabledValue && !b.destroyed) CallMessage(b, "OnEnable", null);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (s_suppress > 0 || b.gameObject == null || !b.gameObject.wasActive) return;
            if (!b.awoken) { b.awoken = true; CallMessage(b, "Awake", null); }
            CallMessage(b, b.enabledValue ? "OnEnable" : "OnDisable", null);
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationQuit...) to every live MonoBehaviour.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in FindObjects(typeof(MonoBehaviour), false).Cast<MonoBehaviour>().ToArray())
                if (!mb.destroyed && mb.enabledValue) CallMessage(mb, message, args.Length == 0 ? null : args);
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            owner.coroutines.Add(c);
            s_coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void Unlist(Coroutine c) { s_coroutines.Remove(c); }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                // The LastFrame test also skips a coroutine that reached WaitForEndOfFrame earlier
                // in this same frame, so it resumes at the end of the next frame; Unity resumes it
                // at the end of the current one.
                if (c.Finished || c.WaitsEndOfFrame != endOfFrame || c.LastFrame == Time.frameCount) continue;
                if (c.Owner.destroyed) { c.Stop(); continue; }
                if (c.Ready()) c.Advance();
            }
        }

        // ---------------------------------------------------------------- destruction
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Transform[] tree = go.transform.SelfAndDescendants().ToArray();
                foreach (Transform t in tree)
                    foreach (Component c in t.gameObject.components.ToArray())
                        if (c is Behaviour b && b.awoken && b.enabledValue && t.gameObject.wasActive) CallMessage(b, "OnDisable", null);
                foreach (Transform t in tree)
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                        if (c is Behaviour b && b.awoken) CallMessage(b, "OnDestroy", null);
                        c.destroyed = true;
                    }
                foreach (Transform t in tree) { t.gameObject.destroyed = true; t.gameObject.wasActive = false; }
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
            }
            else if (obj is Component comp)
            {
                // Unity refuses to destroy a Transform and logs an error; here the whole
                // GameObject is destroyed.
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                if (comp is Behaviour b && b.awoken)
                {
                    if (b.enabledValue && comp.gameObject.wasActive) CallMessage(b, "OnDisable", null);
                    CallMessage(b, "OnDestroy", null);
                }
                if (comp is MonoBehaviour mb) mb.StopAllCoroutines();
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else
            {
                if (obj is ScriptableObject) CallMessage(obj, "OnDestroy", null);
                obj.destroyed = true;
            }
        }

        private static void ProcessDestroyQueue()
        {
            foreach (KeyValuePair<Object, float> e in s_toDestroy.ToArray())
            {
                if (e.Value > Time.time) continue;
                s_toDestroy.Remove(e);
                DestroyNow(e.Key);
            }
        }

        // ---------------------------------------------------------------- the frame
        /// <summary>Runs one frame of dt seconds: Start, FixedUpdate (in fixed steps), Update, Invoke, coroutines, LateUpdate, end of frame, destruction, scene loads.</summary>
        public static void Step(float dt)
        {
            SceneManager.ProcessPending();
            InFrame = true;
            Time.Advance(dt);
            Input.BeginFrame();
            IEnumerable<MonoBehaviour> Behaviours() => FindObjects(typeof(MonoBehaviour), false).Cast<MonoBehaviour>().ToArray();

            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; CallMessage(mb, "Start", null); }
            // Unity caps a frame's time with maximumDeltaTime, limiting fixed steps per frame;
            // here a long dt runs as many FixedUpdate rounds as fit.
            for (s_fixedTime += Time.deltaTime; s_fixedTime >= Time.fixedDeltaTime; s_fixedTime -= Time.fixedDeltaTime)
                foreach (MonoBehaviour mb in Behaviours())
                    if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) CallMessage(mb, "FixedUpdate", null);
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) CallMessage(mb, "Update", null);
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.invokes.Count == 0 || mb.destroyed) continue;
                foreach (Invocation inv in mb.invokes.ToArray())
                {
                    if (inv.At > Time.time || !mb.invokes.Contains(inv)) continue;
                    if (inv.Repeat > 0f) inv.At += inv.Repeat; else mb.invokes.Remove(inv);
                    CallMessage(mb, inv.Method, null);
                }
            }
            RunCoroutines(false);
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) CallMessage(mb, "LateUpdate", null);
            RunCoroutines(true);
            // Unity destroys objects before rendering, so end-of-frame coroutines see them gone;
            // here they are destroyed only after those coroutines have run.
            ProcessDestroyQueue();
            InFrame = false;
            SceneManager.ProcessPending();
            PlayerPrefs.Flush();
            Input.EndFrame();
        }

        /// <summary>Steps frames of 1/60 s for the given time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds * 60f));
            for (int i = 0; i < frames; i++) Step(1f / 60f);
        }

        /// <summary>Destroys every object and clears the loop's state (for a fresh start in tests).</summary>
        public static void Reset()
        {
            // OnDisable/OnDestroy may make new objects (a lazy singleton): destroy again until none is left.
            for (int pass = 0; pass < 5 && LiveObjects().Any(); pass++)
                foreach (GameObject go in LiveObjects()) if (go.transform.parent == null) DestroyNow(go);
            s_objects.Clear(); s_coroutines.Clear(); s_toDestroy.Clear(); Exceptions.Clear();
            SceneManager.ResetState();
            Time.ResetState();
            Input.EndFrame(); Input.EndFrame();
            PlayerPrefs.Reload();
        }

        // ---------------------------------------------------------------- serialization helpers
        private static bool IsEngineType(Type t) { return t.Assembly == typeof(EngineLoop).Assembly; }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool all)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (all || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
                && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        /// <summary>What Unity's serializer gives a new component: empty strings, arrays and lists, new serializable objects.</summary>
        internal static void FillDefaults(object obj) { FillDefaults(obj, 0); }

        private static void FillDefaults(object obj, int depth)
        {
            if (depth > 6 || IsEngineType(obj.GetType())) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType(), false))
            {
                if (f.GetValue(obj) != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(obj, "");
                else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                else if (IsList(ft)) f.SetValue(obj, Activator.CreateInstance(ft));
                else if (IsSerializableClass(ft))
                {
                    object v = Activator.CreateInstance(ft, true);
                    FillDefaults(v, depth + 1);
                    f.SetValue(obj, v);
                }
            }
        }

        private static string PlaceholderName(FieldInfo f) { return f.Name.TrimStart('_'); }

        private static readonly HashSet<KeyValuePair<Component, string>> s_leftEmpty = new HashSet<KeyValuePair<Component, string>>();

        /// <summary>A field that the scene leaves unassigned on purpose: the filler passes it over.</summary>
        public static void LeaveEmpty(Component owner, string field) { s_leftEmpty.Add(new KeyValuePair<Component, string>(owner, field)); }

        /// <summary>
        /// Fills, like Unity's deserializer, each serialized field of the game's components under root that was
        /// left unassigned: a game component type gets the scene's own instance of that type (one the scene built),
        /// else a new child carrying one; a GameObject gets a new blank child; art gets a blank placeholder.
        /// </summary>
        public static void FillTree(GameObject root)
        {
            Queue<Component> queue = new Queue<Component>(root.GetComponentsInChildren<Component>(true));
            while (queue.Count > 0)
            {
                Component c = queue.Dequeue();
                if (c.destroyed || IsEngineType(c.GetType())) continue;
                foreach (Type sibling in LookedUpOnSelf(c.GetType()))
                    if (c.gameObject.GetComponent(sibling) == null) c.gameObject.AddComponent(sibling);
                foreach (FieldInfo f in SerializedFields(c.GetType(), false))
                {
                    // In Unity an unassigned object reference stays null after loading; here it is
                    // given a found instance, a new child or a placeholder.
                    if (!(f.GetValue(c) is null) && !(f.GetValue(c) is Object o && o == null)) continue;
                    if (s_leftEmpty.Contains(new KeyValuePair<Component, string>(c, f.Name))) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(GameObject))
                    {
                        GameObject child = NewChild(c, f);
                        f.SetValue(c, child);
                    }
                    else if (typeof(Component).IsAssignableFrom(ft) || (ft.IsInterface && !IsEngineType(ft)))
                    {
                        Component found = IsEngineType(ft) ? null : s_sceneInstances?.FirstOrDefault(i => !i.destroyed && ft.IsInstanceOfType(i)) ?? Enclosing(c, ft);
                        if (found == null && !ft.IsAbstract && !ft.IsInterface)
                        {
                            GameObject child = NewChild(c, f);
                            found = ft == typeof(Transform) ? child.transform : ft == typeof(RectTransform) ? ToRect(child) : child.AddComponent(ft);
                            foreach (Component added in child.components) queue.Enqueue(added);
                        }
                        if (found != null) f.SetValue(c, found);
                    }
                    else if (typeof(ScriptableObject).IsAssignableFrom(ft) && !ft.IsAbstract)
                    {
                        ScriptableObject so = ScriptableObject.CreateInstance(ft);
                        so.name = PlaceholderName(f);
                        f.SetValue(c, so);
                    }
                    else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract)
                    {
                        Object art = (Object)Activator.CreateInstance(ft, true);
                        art.name = PlaceholderName(f);
                        f.SetValue(c, art);
                    }
                }
                FillDefaults(c);
            }
        }

        private static readonly Dictionary<Type, Type[]> s_lookups = new Dictionary<Type, Type[]>();

        /// <summary>
        /// The engine components that a game component's code fetches with GetComponent&lt;T&gt;(): the object that
        /// carried it in the scene carried those too, so a filled object gets them (read off the method bodies).
        /// </summary>
        private static Type[] LookedUpOnSelf(Type type)
        {
            if (s_lookups.TryGetValue(type, out Type[] found)) return found;
            HashSet<Type> types = new HashSet<Type>();
            for (Type t = type; t != null && !IsEngineType(t); t = t.BaseType)
                foreach (MethodBase m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Cast<MethodBase>()
                    .Concat(t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
                {
                    byte[] il = m.GetMethodBody()?.GetILAsByteArray();
                    if (il == null) continue;
                    for (int i = 0; i + 4 < il.Length; i++)
                    {
                        if (il[i] != 0x28 && il[i] != 0x6F) continue;
                        try
                        {
                            MethodBase called = t.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1), t.IsGenericType ? t.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null);
                            if (called is MethodInfo mi && mi.Name == "GetComponent" && mi.IsGenericMethod && IsEngineType(mi.DeclaringType))
                            {
                                Type wanted = mi.GetGenericArguments()[0];
                                if (typeof(Component).IsAssignableFrom(wanted) && IsEngineType(wanted) && !wanted.IsAbstract && !typeof(Transform).IsAssignableFrom(wanted)) types.Add(wanted);
                            }
                        }
                        catch (ArgumentException) { }
                        catch (BadImageFormatException) { }
                    }
                }
            return s_lookups[type] = types.ToArray();
        }

        /// <summary>One of the owner's own objects or ancestors that already carries the type (so types that refer to each other don't nest forever).</summary>
        private static Component Enclosing(Component owner, Type type)
        {
            for (Transform t = owner.transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components) if (c != owner && !c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        private static GameObject NewChild(Component owner, FieldInfo f)
        {
            bool ui = owner.transform is RectTransform;
            GameObject child = ui ? new GameObject(PlaceholderName(f), typeof(RectTransform)) : new GameObject(PlaceholderName(f));
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        private static RectTransform ToRect(GameObject go)
        {
            if (go.transform is RectTransform rt) return rt;
            RectTransform r = new RectTransform();
            r.Attach(go);
            go.components[0] = r;
            return r;
        }

        internal static void BuildScene(Action build, Func<IEnumerable<GameObject>> roots)
        {
            s_suppress++;
            HashSet<GameObject> before = new HashSet<GameObject>(s_objects);
            try
            {
                build();
                List<GameObject> made = s_objects.Where(g => !before.Contains(g) && !g.destroyed).ToList();
                s_sceneInstances = new HashSet<Component>(made.SelectMany(g => g.components));
                foreach (GameObject g in made.Where(g => g.transform.parent == null).ToList()) FillTree(g);
            }
            finally { s_sceneInstances = null; s_leftEmpty.Clear(); s_suppress--; }
            foreach (GameObject g in roots().ToList()) RefreshActivation(g);
        }

        // ---------------------------------------------------------------- Instantiate
        internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // All instance fields are copied, serialized or not, while Unity's Instantiate
                // copies only a ScriptableObject's serialized fields.
                CopyFields(original, copy, new Dictionary<object, object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject root;
            s_suppress++;
            int savedAsset = s_assetScope; s_assetScope = 0;
            try
            {
                root = CloneObjects(srcGo.transform, map);
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                    if (pair.Key is Component sc) CopyFields(sc, pair.Value, map, IsEngineType(sc.GetType()));
                root.name = srcGo.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldStays);
                if (pos.HasValue) root.transform.position = pos.Value;
                if (rot.HasValue) root.transform.rotation = rot.Value;
            }
            finally { s_suppress--; s_assetScope = savedAsset; }
            RefreshActivation(root);
            return (Object)map[original];
        }

        private static GameObject CloneObjects(Transform src, Dictionary<object, object> map)
        {
            GameObject so = src.gameObject;
            GameObject go = src is RectTransform ? new GameObject(so.name, typeof(RectTransform)) : new GameObject(so.name);
            go.activeSelfValue = so.activeSelfValue; go.layer = so.layer; go.tag = so.tag;
            map[so] = go; map[src] = go.transform;
            go.transform.localPosition = src.localPosition; go.transform.localRotation = src.localRotation; go.transform.localScale = src.localScale;
            foreach (Component c in so.components.Skip(1))
            {
                if (c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.components.Add(n);
                n.Attach(go);
                if (c is Behaviour b) ((Behaviour)n).enabledValue = b.enabledValue;
                map[c] = n;
            }
            foreach (Transform child in src.children.ToArray())
            {
                GameObject cgo = CloneObjects(child, map);
                cgo.transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
        {
            Type type = src.GetType();
            if (src is Transform) { if (src is RectTransform) foreach (FieldInfo f in typeof(RectTransform).GetFields(BindingFlags.Instance | BindingFlags.Public)) f.SetValue(dst, f.GetValue(src)); return; }
            foreach (FieldInfo f in SerializedFields(type, all))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
            if (!all) FillDefaults(dst);
        }

        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            // A copied UnityEvent comes back empty, whereas Unity's Instantiate keeps the
            // listeners set in the Inspector.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t, true);
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth), i);
                return copy;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(CopyValue(e, map, depth));
                return list;
            }
            if (depth < 6 && IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in SerializedFields(t, false)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            // Any other class, such as a Dictionary, ends up shared by original and clone; Unity
            // doesn't serialize such fields, so a clone keeps the value its own field initializer
            // gave.
            return v;
        }
    }
}
