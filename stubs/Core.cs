// Stand-in for the Unity engine (objects, scene, lifecycle, frame): written for this project, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    /// <summary>
    /// The bounds are ignored, unlike Unity, where the attribute keeps them as its min and max
    /// fields.
    /// </summary>
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class Object
    {
        string m_Name = "";
        public virtual string name { get => m_Name; set => m_Name = value; }
        public HideFlags hideFlags;
        internal bool destroyed;

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, null, (position, rotation));
        public static void Destroy(Object obj) { if (!(obj is null)) Engine.toDestroy.Add(obj); }

        internal Object ShallowCopy() => (Object)MemberwiseClone();
        internal virtual void OnCloned() { }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.Register(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active) return;
            var was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour && activeInHierarchy) Engine.Activate(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// This stub searches inactive children too, unlike Unity, where GetComponentInChildren
        /// returns a component only from an active GameObject.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (var child in transform.children)
            {
                c = child.gameObject.GetComponentInChildren<T>();
                if (c != null) return c;
            }
            return default;
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; !(t is null); t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>
        /// When no script has a matching method, nothing happens here, unlike Unity, whose default
        /// RequireReceiver option logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null) =>
            Engine.Send(this, methodName, value == null ? new object[0] : new[] { value });

        /// <summary>
        /// Only the exact name is compared, so a path such as "Parent/Child" never matches, unlike
        /// Unity, which treats a name with '/' as a hierarchy path.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();

        internal override void OnCloned() => Engine.Register(this);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                OnEnabledChanged();
            }
        }
        internal virtual void OnEnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal Dictionary<string, Action> messages = new Dictionary<string, Action>();

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public static void print(object message) => Debug.Log(message);

        internal void Call(string message)
        {
            if (!messages.TryGetValue(message, out var action))
            {
                var m = Engine.FindMethod(GetType(), message, 0);
                messages[message] = action = m == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), this, m);
            }
            if (action != null) Engine.Guard(action);
        }

        internal override void OnEnabledChanged()
        {
            if (!awoken || !gameObject.activeInHierarchy) return;
            Call(enabled ? "OnEnable" : "OnDisable");
        }

        internal override void OnCloned()
        {
            awoken = started = false;
            messages = new Dictionary<string, Action>();
        }
    }

    public class Transform : Component
    {
        Vector3 m_LocalPosition = Vector3.zero;
        Quaternion m_LocalRotation = Quaternion.identity;
        Transform m_Parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 position
        {
            // Transforms here have no scale, so a parent's scale never affects world position,
            // unlike Unity, where the parent's lossy scale also applies.
            get => m_Parent is null ? m_LocalPosition : m_Parent.position + m_Parent.rotation * m_LocalPosition;
            set => m_LocalPosition = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
        }
        public Quaternion rotation
        {
            get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var pos = position;
            var rot = rotation;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 0) rotation = Quaternion.LookRotation(dir);
        }
        public void LookAt(Transform target) => LookAt(target.position);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        internal void Detach() => m_Parent = null;
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>The host's side of the engine: builds, runs and clears the world.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static int deferDepth;
        static List<GameObject> pending = new List<GameObject>();
        static int frameCount;
        /// <summary>Exceptions thrown by the scripts, logged and swallowed as the engine does.</summary>
        public static List<Exception> errors = new List<Exception>();

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (deferDepth > 0) pending.Add(go);
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToList();

        /// <summary>Components of type T on active objects, in creation order.</summary>
        public static List<T> All<T>() => Live().SelectMany(g => g.components.OfType<T>()).ToList();

        public static void BeginBuild() => deferDepth++;
        public static void EndBuild()
        {
            if (--deferDepth > 0) return;
            var batch = pending.ToList();
            pending.Clear();
            foreach (var go in batch)
                if (go.activeInHierarchy) Wake(go);
        }

        static void Wake(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!go.activeInHierarchy) return;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    mb.Call("Awake");
                }
                if (mb.enabled && go.activeInHierarchy) mb.Call("OnEnable");
            }
        }

        static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static void Activate(GameObject go)
        {
            foreach (var g in Tree(go).Where(g => g.activeInHierarchy).ToList())
            {
                if (deferDepth > 0) pending.Add(g);
                else Wake(g);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var g in Tree(go).ToList())
            foreach (var mb in g.components.OfType<MonoBehaviour>())
            {
                StopCoroutines(mb);
                if (mb.awoken && mb.enabled) mb.Call("OnDisable");
            }
        }

        internal static T Clone<T>(T original, Transform parent, (Vector3, Quaternion)? place) where T : Object
        {
            var root = original is Component c ? c.gameObject : original as GameObject;
            if (root is null) return (T)original.ShallowCopy();
            BeginBuild();
            var map = new Dictionary<Object, Object>();
            CopyTree(root, map);
            foreach (var copy in map.Values.ToList()) Remap(copy, map);
            foreach (var copy in map.Values.ToList()) copy.OnCloned();
            var clone = (GameObject)map[root];
            clone.name = root.name + "(Clone)";
            var t = clone.transform;
            t.Detach();
            if (parent != null)
            {
                t.localPosition = root.transform.localPosition;
                t.localRotation = root.transform.localRotation;
                t.SetParent(parent, false);
            }
            else
            {
                t.localPosition = place?.Item1 ?? root.transform.position;
                t.localRotation = place?.Item2 ?? root.transform.rotation;
            }
            EndBuild();
            return (T)map[original];
        }

        static void CopyTree(GameObject go, Dictionary<Object, Object> map)
        {
            map[go] = go.ShallowCopy();
            foreach (var comp in go.components) map[comp] = comp.ShallowCopy();
            foreach (var child in go.transform.children) CopyTree(child.gameObject, map);
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[type] = list.ToArray();
        }

        static object Map(object value, Dictionary<Object, Object> map) =>
            value is Object o && map.TryGetValue(o, out var m) ? m : value;

        static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(copy.GetType()))
            {
                var value = f.GetValue(copy);
                if (value is Object) f.SetValue(copy, Map(value, map));
                else if (value is Array array)
                {
                    var a = (Array)array.Clone();
                    for (var i = 0; i < a.Length; i++) a.SetValue(Map(a.GetValue(i), map), i);
                    f.SetValue(copy, a);
                }
                else if (value is IList list && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var l = (IList)Activator.CreateInstance(f.FieldType);
                    foreach (var item in list) l.Add(Map(item, map));
                    f.SetValue(copy, l);
                }
            }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && x.ReturnType == typeof(void));
            return methodCache[key] = m;
        }

        /// <summary>Calls a method by name on every script of the object, private ones too.</summary>
        public static void Send(GameObject go, string method, params object[] args)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                var m = FindMethod(mb.GetType(), method, args.Length);
                if (m != null) Guard(() => m.Invoke(mb, args));
            }
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                errors.Add(inner);
                Console.Error.WriteLine(inner);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = owner };
            if (!owner.gameObject.activeInHierarchy) return c;
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines)
                if (c.owner == (object)owner) c.done = true;
        }

        static void Step(Coroutine c)
        {
            c.frame = frameCount;
            var more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more) { c.done = true; return; }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case WaitUntil u: return u.predicate();
                case AsyncOperation op: return op.isDone;
                default: return c.frame < frameCount;
            }
        }

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Frame(float dt)
        {
            frameCount++;
            Time.Advance(dt);
            // Start runs before a component's first FixedUpdate or trigger message too, as in Unity.
            StartNew();
            // FixedUpdate runs exactly once per frame here, with that frame's scaled delta. Unity
            // instead runs it on a fixed timestep, zero or more times per frame.
            if (Time.deltaTime > 0)
            {
                CallAll("FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            // Agents move before the scripts' Update (Unity's AI update), so a turn made in Update stands.
            AI.NavMeshAgent.StepAll();
            StartNew();
            CallAll("Update");
            foreach (var inv in invokes.ToList())
            {
                if (inv.due > Time.time) continue;
                invokes.Remove(inv);
                if (inv.owner) inv.owner.Call(inv.method);
            }
            foreach (var c in coroutines.ToList())
            {
                if (!c.done && (!c.owner || !c.owner.gameObject.activeInHierarchy)) c.done = true;
                if (!c.done && Ready(c)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            Animator.StepAll();
            ParticleSystem.StepAll();
            CallAll("LateUpdate");
            EndOfFrame();
            Input.EndFrame();
        }

        static void StartNew()
        {
            foreach (var mb in All<MonoBehaviour>())
                if (!mb.started && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    mb.Call("Start");
                }
        }

        static void CallAll(string message)
        {
            foreach (var mb in All<MonoBehaviour>())
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy) mb.Call(message);
        }

        /// <summary>Runs frames of 1/60 s for the given time.</summary>
        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds * 60); i++) Frame(1f / 60);
        }

        static void EndOfFrame()
        {
            while (toDestroy.Count > 0)
            {
                var batch = toDestroy.ToList();
                toDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            SceneManagement.SceneManager.EndOfFrame();
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (var g in Tree(go).ToList())
                {
                    foreach (var c in g.components)
                    {
                        if (c is MonoBehaviour mb) Release(mb);
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) Release(mb);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Release(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            if (mb.awoken) mb.Call("OnDestroy");
        }

        /// <summary>Removes every object, as a scene load does.</summary>
        public static void Clear()
        {
            // Objects are only flagged as destroyed, so no OnDisable or OnDestroy runs, unlike a
            // Unity scene unload, which sends both.
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            pending.Clear();
            deferDepth = 0;
            Physics.Clear();
        }

        /// <summary>Clears the world and the engine's clock, input and errors, for a fresh start.</summary>
        public static void Reset()
        {
            Clear();
            Time.Reset();
            Input.Reset();
            errors.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void Reset()
        {
            deltaTime = time = unscaledDeltaTime = unscaledTime = 0;
            timeScale = 1;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>
        /// The platform is fixed to LinuxPlayer whatever the host machine is.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// The value is only stored. Frame pacing is set by the host's calls to Frame or Run, not
        /// by this value as it is in Unity.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static event Action quitting;
        /// <summary>
        /// Only the quitting event is raised and the program keeps running, unlike a Unity player,
        /// which shuts down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Warnings print to standard output exactly like Log, with no warning level.
        /// </summary>
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public struct Touch { public int fingerId; }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static bool mouseDown, dragging;
        static float mouseX;
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) => held.Contains(key) || down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only button 0 is modelled, so the right and middle buttons always read false.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && (mouseDown || dragging);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        /// <summary>
        /// Every other axis reads 0, including Horizontal and Vertical, which Unity maps to keys. A
        /// name that is not defined does not throw, unlike Unity, which raises an
        /// ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : 0;
        /// <summary>
        /// Any index gives a touch whose fingerId equals the index, unlike Unity, which throws when
        /// the index is out of range.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { fingerId = index };

        /// <summary>Host: holds or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) held.Add(key); else held.Remove(key); }
        /// <summary>Host: presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) => down.Add(key);
        /// <summary>Host: presses the mouse button at a screen point for the next frame.</summary>
        public static void Click(Vector3 screenPoint) { mousePosition = screenPoint; mouseDown = true; }
        /// <summary>Host: drags with the button held by dx along Mouse X during the next frame.</summary>
        public static void Drag(float dx) { dragging = true; mouseX = dx; }

        internal static void EndFrame()
        {
            down.Clear();
            mouseDown = dragging = false;
            mouseX = 0;
        }
        internal static void Reset()
        {
            EndFrame();
            held.Clear();
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static readonly string file = System.IO.Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (System.IO.File.Exists(file))
                    foreach (var line in System.IO.File.ReadAllLines(file))
                    {
                        var p = line.Split('\t');
                        if (p.Length == 3) prefs[p[0]] = p[1] == "i" ? (object)int.Parse(p[2]) : p[2];
                    }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteAll() => (prefs = Prefs).Clear();
        /// <summary>
        /// Writes happen only when Save is called, unlike Unity, which also saves PlayerPrefs on
        /// application quit. The store is a tab-separated text file beside the program rather than
        /// Unity's per-platform storage.
        /// </summary>
        public static void Save() =>
            System.IO.File.WriteAllLines(file, Prefs.Select(p => $"{p.Key}\t{(p.Value is int ? "i" : "s")}\t{p.Value}"));
    }
}
