// Stand-in for the engine's player loop: object registry, serialized-field filling, messages,
// Invoke, coroutines, game time, scene loading and destruction. The player program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each Step runs one frame in a fixed order: time, input, FrameStart, pending Start calls, as
    /// many FixedUpdate passes as the fixed clock lags game time, Update, due Invoke calls,
    /// coroutines, LateUpdate, end-of-frame coroutines, timed destructions, then any scene
    /// requested during the frame. Messages reach behaviours by name through reflection, with each
    /// type and name looked up once and cached. The Scene tables are cleared by each load and read
    /// by Fill and Blank when serialized fields get objects. Clone builds the whole copied tree
    /// before copying fields, so references inside it point at the copies.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static int pending_scene = -1;
        public static readonly List<string> LogLines = new List<string>();
        /// <summary>Serialized arrays (and lists of objects) that a scene holds at a given size, keyed "Type.field".</summary>
        public static readonly Dictionary<string, int> SceneArraySizes = new Dictionary<string, int>();
        /// <summary>What a scene's object in a serialized field (each, for an array) holds: components, children, values. Keyed "Type.field".</summary>
        public static readonly Dictionary<string, Action<Object>> SceneObjects = new Dictionary<string, Action<Object>>();
        /// <summary>Serialized fields that the scene leaves empty, keyed "Type.field".</summary>
        public static readonly HashSet<string> SceneEmpty = new HashSet<string>();
        /// <summary>Values that the scene gives serialized fields (a Func takes the component, for a reference to one of its other objects), keyed "Type.field".</summary>
        public static readonly Dictionary<string, object> SceneValues = new Dictionary<string, object>();
        /// <summary>Serialized fields whose scene objects start inactive, keyed "Type.field".</summary>
        public static readonly HashSet<string> SceneInactive = new HashSet<string>();
        public static bool QuitRequested { get; internal set; }
        public static int ActiveSceneIndex { get; private set; } = -1;
        /// <summary>Game time of the latest scene load.</summary>
        public static float SceneLoadedAt { get; private set; }
        internal static event Action BeforeUpdate, AfterUpdate;
        /// <summary>As each frame begins, after its time is set: the player feeds its input script here.</summary>
        public static event Action FrameStart;
        /// <summary>Where each log line goes besides LogLines; the player prints them.</summary>
        public static Action<string> Echo = Console.WriteLine;

        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed).ToList();
        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>Forgets every object, scene and pending call, as a fresh player does.</summary>
        public static void Reset()
        {
            objects.Clear(); doomed.Clear(); operations.Clear(); invokes.Clear(); coroutines.Clear(); scenes.Clear();
            LogLines.Clear(); SceneArraySizes.Clear(); SceneObjects.Clear(); SceneEmpty.Clear(); SceneInactive.Clear(); SceneValues.Clear();
            pending_scene = -1; ActiveSceneIndex = -1; QuitRequested = false;
            Time.Reset();
            Screen.Reset();
            FrameStart = null;
            ResetHooks?.Invoke();
        }
        internal static event Action ResetHooks;

        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        public static int SceneCount => scenes.Count;
        public static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : "";
        public static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        /// <summary>Thread-safe: the game also logs from timer threads.</summary>
        internal static void Write(string line)
        {
            lock (LogLines)
            {
                LogLines.Add(line);
                Echo?.Invoke(line);
            }
        }

        // ---- scenes ----
        internal static bool RequestScene(int index)
        {
            if (index < 0 || index >= scenes.Count) return false;
            pending_scene = index;
            return true;
        }

        public static void LoadNow(int index)
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep_on_load && !g.destroyed).ToList())
                DestroyNow(g);
            ActiveSceneIndex = index;
            SceneLoadedAt = Time.time;
            SceneArraySizes.Clear();
            SceneObjects.Clear(); SceneEmpty.Clear(); SceneInactive.Clear(); SceneValues.Clear();
            Write("scene: " + scenes[index].name);
            scenes[index].build();
            SceneManagement.SceneManager.RaiseLoaded();
        }

        // ---- the frame ----
        public static void Run(float seconds)
        {
            while (!QuitRequested && Time.time + FrameTime / 2f < seconds) Step();
        }

        public static void Step()
        {
            Time.Advance();
            Input.BeginFrame();
            FrameStart?.Invoke();
            BeforeUpdate?.Invoke();
            foreach (MonoBehaviour m in LiveBehaviours().Where(m => m.awoken && !m.started).ToList())
            {
                if (!m.isActiveAndEnabled || m.destroyed) continue;
                m.started = true;
                Call(m, "Start", null);
            }
            while (Time.fixed_time + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixed_time += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
            }
            Broadcast("Update");
            RunInvokes();
            operations.RemoveAll(o => o.isDone);
            RunCoroutines(false);
            AfterUpdate?.Invoke();
            Broadcast("LateUpdate");
            RunCoroutines(true);
            foreach (var d in doomed.Where(d => d.at <= Time.time).ToList())
            {
                doomed.Remove(d);
                if (!d.obj.destroyed) DestroyNow(d.obj);
            }
            if (pending_scene >= 0) { int s = pending_scene; pending_scene = -1; LoadNow(s); }
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>();

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour m in LiveBehaviours().ToList())
                if (m.started && m.isActiveAndEnabled && !m.destroyed) Call(m, message, null);
        }

        internal static void Track(AsyncOperation op) => operations.Add(op);

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> method_cache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (method_cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return method_cache[(type, name)] = found;
        }

        public static object Call(object target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static object Convert(object arg, Type type)
        {
            if (arg == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(arg)) return arg;
            if (type.IsEnum) return Enum.Parse(type, arg.ToString());
            return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        // ---- components ----
        internal static bool CanCreate(Type type) =>
            typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type)
            && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);

        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            if (fill) Fill(c, c.GetType(), 0);
            if (go.activeInHierarchy) Wake(c);
            return c;
        }

        static void Wake(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (!m.awoken) { m.awoken = true; Call(m, "Awake", null); }
                if (m.enabled_flag && !m.destroyed) Call(m, "OnEnable", null);
            }
            else if (c is Behaviour b && b.enabled_flag) Call(b, "OnEnable", null);
        }

        internal static void ActiveChanged(GameObject go, bool now_active)
        {
            foreach (GameObject g in go.Subtree(true).ToList())
            {
                if (g != go && !g.active_self) continue;
                foreach (Component c in g.components.ToList())
                {
                    if (now_active) Wake(c);
                    else if (c is Behaviour b && b.enabled_flag && (!(c is MonoBehaviour m) || m.awoken)) Call(c, "OnDisable", null);
                }
                if (!now_active) StopCoroutines(null, r => r.owner.gameObject == g);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (value) Wake(b);
            else Call(b, "OnDisable", null);
        }

        /// <summary>
        /// What a scene would hold: a serialized engine-object field that is null gets a blank object
        /// (the live one for a game component type), a List or [Serializable] class a new instance,
        /// an array the size the scene gives (else empty) with blank elements.
        /// </summary>
        static void Fill(object target, Type type, int depth)
        {
            if (depth > 3) return;
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    string key = t.Name + "." + f.Name;
                    if (SceneEmpty.Contains(key)) continue;
                    if (SceneValues.TryGetValue(key, out object given)) { f.SetValue(target, given is Func<object, object> of ? of(target) : given); continue; }
                    SceneObjects.TryGetValue(key, out var held);
                    bool inactive = SceneInactive.Contains(key);
                    object value = f.GetValue(target);
                    Type ft = f.FieldType;
                    if (ft.IsArray && ft.GetArrayRank() == 1)
                    {
                        Array arr = (Array)value ?? Array.CreateInstance(ft.GetElementType(), 0);
                        if (SceneArraySizes.TryGetValue(key, out int size) && size != arr.Length)
                        {
                            Array grown = Array.CreateInstance(ft.GetElementType(), size);
                            Array.Copy(arr, grown, Math.Min(size, arr.Length));
                            arr = grown;
                        }
                        if (typeof(Object).IsAssignableFrom(ft.GetElementType()))
                            for (int i = 0; i < arr.Length; i++)
                                if (arr.GetValue(i) == null) arr.SetValue(Blank(ft.GetElementType(), f.Name + i, false, held, inactive), i);
                        f.SetValue(target, arr);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0])
                             && SceneArraySizes.TryGetValue(key, out int count))
                    {
                        var list = (System.Collections.IList)(value ?? Activator.CreateInstance(ft));
                        while (list.Count < count) list.Add(Blank(ft.GetGenericArguments()[0], f.Name + list.Count, false, held, inactive));
                        f.SetValue(target, list);
                    }
                    else if (value != null) continue;
                    else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(target, Blank(ft, f.Name, true, held, inactive));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft != typeof(string) && !typeof(Delegate).IsAssignableFrom(ft) && ft.IsSerializable && !ft.IsAbstract
                             && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        object inner = Activator.CreateInstance(ft, true);
                        Fill(inner, ft, depth + 1);
                        f.SetValue(target, inner);
                    }
                }
        }

        /// <summary>A new blank object of the type, set up as the scene holds it before it wakes.</summary>
        static Object Blank(Type type, string name, bool reuse_live, Action<Object> held, bool inactive = false)
        {
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                if (reuse_live && type.Assembly != typeof(Object).Assembly)
                {
                    Object live = FindLive(type, true).FirstOrDefault();
                    if (live != null) return live;
                }
                if (type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type) && !CanCreate(type)) return null;
                GameObject go = new GameObject(name) { active_self = false };
                Object made = type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
                held?.Invoke(made);
                go.SetActive(!inactive);
                return made;
            }
            if (type.IsAbstract) return null;
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            held?.Invoke(asset);
            return asset;
        }

        internal static IEnumerable<Object> FindLive(Type type, bool includeInactive)
        {
            IEnumerable<GameObject> gos = objects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy)).ToList();
            if (type == typeof(GameObject)) return gos;
            return gos.SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed
                && (includeInactive || !(c is Behaviour b) || b.enabled));
        }

        internal static GameObject FindByPath(string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            GameObject root = objects.FirstOrDefault(g => !g.destroyed && g.name == parts[0] && g.activeInHierarchy)
                              ?? new GameObject(parts[0]);
            return parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts.Skip(1))).gameObject;
        }

        // ---- instantiate ----
        internal static Object Clone(Object original, Transform parent, bool stay)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, asset, new Dictionary<Object, Object>());
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            copy.active_self = false;
            copy.transform.SetParent(parent, stay);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            copy.SetActive(src.active_self);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.active_self = src.active_self;
            map[src] = go;
            Transform s = src.transform, d = go.transform;
            map[s] = d;
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
            if (s is RectTransform sr && d is RectTransform dr)
            { dr.sizeDelta = sr.sizeDelta; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; }
            foreach (Component c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(go);
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in s.children.ToList())
                CopyTree(child.gameObject, map).transform.SetParent(d, false);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled_flag = fb.enabled_flag;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType());
                case Array a:
                    Array copy = (Array)a.Clone();
                    if (a.Rank == 1) for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) nl.Add(Remap(item, map));
                    return nl;
                default: return value;
            }
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t) => doomed.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.Subtree(true).Reverse().ToList())
                {
                    foreach (Component c in g.components.ToList()) DestroyComponent(c, g.activeInHierarchy);
                    g.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && active && b.enabled_flag && (!(c is MonoBehaviour m0) || m0.awoken)) Call(c, "OnDisable", null);
            if (!(c is MonoBehaviour m) || m.awoken) Call(c, "OnDestroy", null);
            c.destroyed = true;
            invokes.RemoveAll(i => i.owner == (object)c);
            coroutines.RemoveAll(r => r.owner == (object)c);
        }

        // ---- Invoke ----
        class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => i.at <= Time.time + 1e-4f).OrderBy(i => i.at).ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
                if (!i.owner.destroyed) Call(i.owner, i.method, null);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner };
            if (routine == null) { c.done = true; return c; }
            c.stack.Push(routine);
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => (owner == null || c.owner == (object)owner) && which(c)).ToList())
            { c.done = true; coroutines.Remove(c); }
        }

        static void RunCoroutines(bool end_of_frame)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && (c.waiting is WaitForEndOfFrame) == end_of_frame && Ready(c.waiting)) Resume(c);
        }

        static bool Ready(object waiting)
        {
            switch (waiting)
            {
                case WaitForSeconds w: return Time.time + 1e-4f >= w.until;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Resume(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); break; }
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                switch (y)
                {
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    case WaitForSeconds w: w.until = Time.time + w.seconds; break;
                }
                c.waiting = y;
                if (Ready(y) && (y is Coroutine || y is AsyncOperation)) continue;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal bool done;
        internal string method_name;
        internal bool Holds(IEnumerator e) => stack.Contains(e);
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds; internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// A coroutine waiting on this resumes in the ordinary coroutine pass after Update, because
    /// Ready treats it like any other value. Unity resumes it after the FixedUpdate physics step
    /// instead.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    /// <summary>An operation that finishes on a later frame; web requests and scene loads.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> work;
        bool done;
        public bool isDone => done || (work != null && (done = work()));
        /// <summary>
        /// Progress here is only ever 0 or 1, unlike Unity, which reports partial progress while
        /// the operation runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Finish() { done = true; completed?.Invoke(this); }
    }

    public static class Time
    {
        internal static float fixed_time;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This is plain deltaTime with no smoothing, unlike Unity's smoothed value.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// This follows the frame-stepped unscaled clock, not the wall clock that Unity's
        /// realtimeSinceStartup measures.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static double realtimeSinceStartupAsDouble => unscaledTime;
        /// <summary>
        /// This equals time and does not restart at a scene load, as Unity's timeSinceLevelLoad
        /// does.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => fixed_time;
        public static float maximumDeltaTime { get; set; } = 0.3333f;
        public static double timeAsDouble => time;

        internal static void Reset() { time = unscaledTime = deltaTime = unscaledDeltaTime = fixed_time = 0f; frameCount = 0; timeScale = 1f; }
        internal static void Advance()
        {
            // Every frame lasts exactly FrameTime whatever real time passes, scaled by timeScale
            // for deltaTime. Unity measures each frame instead. Because of the check below, the
            // first frame leaves time at zero.
            unscaledDeltaTime = Engine.FrameTime;
            deltaTime = Engine.FrameTime * timeScale;
            if (frameCount > 0) { time += deltaTime; unscaledTime += unscaledDeltaTime; }
            frameCount++;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// This is always true here, unlike Unity, where it is false in a non-development player
        /// build.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Engine.Write(message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Engine.Write("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Engine.Write("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => Engine.Write("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault(l => !l.Contains(" System."))?.Trim());
        /// <summary>
        /// This draws nothing, while in Unity it shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b, Color c = default, float d = 0f) { }
        public static void Assert(bool condition, object message = null) { if (!condition) LogError("Assertion failed: " + message); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    /// <summary>
    /// The limits are discarded, unlike Unity's RangeAttribute, which keeps them in its min and max
    /// fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8f) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int min = 3, int max = 3) { } }
    /// <summary>
    /// The required type is discarded, so adding a component does not add the required one as Unity
    /// does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
