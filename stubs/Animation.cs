// Stand-in for the Unity engine (animation, particles, navigation): written for this project, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length = 1;
        internal List<AnimationEvent> events = new List<AnimationEvent>();
        internal List<(string path, Type type, string property, AnimationCurve curve)> curves = new List<(string, Type, string, AnimationCurve)>();

        public void AddEvent(AnimationEvent evt) => events.Add(evt);
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
            if (curve != null) curves.Add((relativePath ?? "", type, propertyName, curve));
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        internal Dictionary<string, string> boolClips = new Dictionary<string, string>();

        /// <summary>Host: the clip (state) to play when the bool parameter turns from false to true.</summary>
        public void TieBool(string parameter, string clipName) => boolClips[parameter] = clipName;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;
        Dictionary<string, float> parameters = new Dictionary<string, float>();
        AnimationClip clip;
        bool fresh;
        int version;

        /// <summary>Host: the state last played (null after Rebind or before any Play).</summary>
        public string currentState { get; private set; }
        /// <summary>Host: seconds into the current state's clip.</summary>
        public float stateTime { get; private set; }

        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? v : 0;
        public bool GetBool(string name) => GetFloat(name) != 0;
        public void SetBool(string name, bool value)
        {
            var was = GetBool(name);
            parameters[name] = value ? 1 : 0;
            if (!was && value && runtimeAnimatorController != null && runtimeAnimatorController.boolClips.TryGetValue(name, out var state)) Play(state);
        }

        public void Play(string stateName)
        {
            version++;
            currentState = stateName;
            stateTime = 0;
            fresh = true;
            clip = runtimeAnimatorController?.animationClips?.FirstOrDefault(c => c != null && c.name == stateName);
        }

        public void Rebind()
        {
            version++;
            parameters.Clear();
            currentState = null;
            stateTime = 0;
            clip = null;
        }

        internal override void OnCloned() => parameters = new Dictionary<string, float>(parameters);

        internal static void StepAll()
        {
            foreach (var a in Engine.All<Animator>())
                if (a.enabled && !a.destroyed && a.gameObject.activeInHierarchy) a.Step();
        }

        void Step()
        {
            if (clip == null || !fresh && stateTime >= clip.length) return;
            var first = fresh;
            var from = stateTime;
            fresh = false;
            stateTime = Math.Min(stateTime + (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime), clip.length);
            var playing = clip;
            foreach (var c in playing.curves.ToList()) Apply(c.path, c.type, c.property, c.curve.Evaluate(stateTime));
            var v = version;
            foreach (var e in playing.events.OrderBy(e => e.time).ToList())
            {
                if ((first ? e.time < from : e.time <= from) || e.time > stateTime) continue;
                Engine.Send(gameObject, e.functionName);
                if (version != v) return;
            }
        }

        void Apply(string path, Type type, string property, float value)
        {
            var t = transform;
            foreach (var part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
                if ((t = t.children.FirstOrDefault(ch => ch.gameObject.name == part)) is null) return;
            var target = t.gameObject.components.FirstOrDefault(type.IsInstanceOfType);
            if (target is null) return;
            var name = property == "m_Enabled" ? "enabled" : property;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var p = target.GetType().GetProperty(name, flags);
            var f = p == null ? target.GetType().GetField(name, flags) : null;
            var kind = p?.PropertyType ?? f?.FieldType;
            object val = kind == typeof(bool) ? value > 0.5f : kind == typeof(float) ? (object)value : null;
            if (val == null) return;
            if (p != null && p.CanWrite) p.SetValue(target, val);
            else f?.SetValue(target, val);
        }
    }

    public class ParticleSystem : Component
    {
        internal bool loop = true;
        internal float duration = 5;
        internal MinMaxGradient startColor = new MinMaxGradient(Color.white);

        public bool isPlaying { get; private set; }
        public float time { get; set; }
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public void Play()
        {
            if (isPlaying) return;
            isPlaying = true;
            time = 0;
        }

        public void Stop()
        {
            if (!isPlaying) return;
            isPlaying = false;
            Engine.Send(gameObject, "OnParticleSystemStopped");
        }

        internal static void StepAll()
        {
            foreach (var ps in Engine.All<ParticleSystem>())
            {
                if (!ps.isPlaying || ps.destroyed || !ps.gameObject.activeInHierarchy) continue;
                ps.time += Time.deltaTime;
                if (ps.time < ps.duration) continue;
                if (ps.loop) ps.time = ps.duration > 0 ? ps.time % ps.duration : 0;
                else
                {
                    ps.time = ps.duration;
                    ps.Stop();
                }
            }
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        bool hasPath;

        public Vector3 destination { get; private set; }
        public bool pathPending => false;
        public float remainingDistance =>
            hasPath ? new Vector3(destination.x - transform.position.x, 0, destination.z - transform.position.z).magnitude : 0;

        public bool SetDestination(Vector3 target)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath() => hasPath = false;

        internal override void OnEnabledChanged() { if (!enabled) hasPath = false; }
        internal override void OnCloned() => hasPath = false;

        internal static void StepAll()
        {
            var obstacles = Engine.All<NavMeshObstacle>().Where(o => o.enabled && !o.destroyed).ToList();
            foreach (var a in Engine.All<NavMeshAgent>())
                if (a.enabled && a.hasPath && !a.isStopped && !a.destroyed && a.gameObject.activeInHierarchy) a.Walk(Time.deltaTime, obstacles);
        }

        void Walk(float dt, List<NavMeshObstacle> obstacles)
        {
            var p = transform.position;
            var to = new Vector3(destination.x - p.x, 0, destination.z - p.z);
            var d = to.magnitude;
            if (d > 1e-4f) transform.rotation = Quaternion.LookRotation(to);
            var arrives = speed * dt >= d;
            var next = arrives ? new Vector3(destination.x, p.y, destination.z) : p + to * (speed * dt / d);
            if (obstacles.Any(o => o.Holds(next) && !o.Holds(p))) hasPath = false;
            else
            {
                transform.position = next;
                if (arrives) hasPath = false;
            }
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>Whether an agent at p stands in this obstacle's box on the ground plane, widened by the agent's 0.5 radius.</summary>
        internal bool Holds(Vector3 p)
        {
            var c = transform.position + center;
            return Math.Abs(p.x - c.x) < size.x / 2 + 0.5f && Math.Abs(p.z - c.z) < size.z / 2 + 0.5f;
        }
    }

    public class NavMeshSurface : Behaviour
    {
        /// <summary>Host: true once BuildNavMesh has run.</summary>
        public bool built { get; private set; }
        public void BuildNavMesh() => built = true;
    }
}
