// Stand-in for the Unity engine (physics): written for this project, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Collider boxes, rigidbody spin, raycasts and trigger events are worked out on each Step over
    /// the engine's components, with boxes kept axis-aligned and bodies that only spin.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled
        {
            get => m_Enabled;
            set { m_Enabled = value; if (!value) Physics.Drop(this); }
        }
        internal bool Live => m_Enabled && !destroyed && gameObject.activeInHierarchy;
        internal virtual void Box(out Vector3 min, out Vector3 max) => min = max = transform.position;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        /// <summary>
        /// Unlike Unity's box collider, this box ignores the transform's rotation and scale: only
        /// position, center and size count.
        /// </summary>
        internal override void Box(out Vector3 min, out Vector3 max)
        {
            var c = transform.position + center;
            var h = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
            min = c - h;
            max = c + h;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform => collider ? collider.transform : null;
    }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7;
        public Vector3 angularVelocity;
        Vector3 perSecond, direct;

        /// <summary>
        /// Torque goes straight into angular velocity with no mass or inertia, so Force acts like
        /// Acceleration and Impulse acts like VelocityChange, unlike Unity.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            var world = transform.rotation * torque;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) perSecond += world;
            else direct += world;
        }

        /// <summary>
        /// Unlike Unity, the body is never turned by its angular velocity, and no angular drag
        /// slows it.
        /// </summary>
        internal void Step(float dt)
        {
            angularVelocity += perSecond * dt + direct;
            perSecond = direct = Vector3.zero;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }

    public static class Physics
    {
        static List<(Collider a, Collider b)> pairs = new List<(Collider, Collider)>();

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        static bool Overlap(Collider a, Collider b)
        {
            a.Box(out var amin, out var amax);
            b.Box(out var bmin, out var bmax);
            for (var i = 0; i < 3; i++)
                if (Axis(amin, i) > Axis(bmax, i) || Axis(bmin, i) > Axis(amax, i)) return false;
            return true;
        }

        static bool Has(List<(Collider a, Collider b)> list, (Collider a, Collider b) p) =>
            list.Any(q => ReferenceEquals(q.a, p.a) && ReferenceEquals(q.b, p.b));

        internal static void Drop(Collider c) => pairs.RemoveAll(p => ReferenceEquals(p.a, c) || ReferenceEquals(p.b, c));

        internal static void Clear() => pairs.Clear();

        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            var dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            var best = float.PositiveInfinity;
            foreach (var c in Engine.All<Collider>())
            {
                if (!c.enabled) continue;
                c.Box(out var min, out var max);
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int face = -1;
                var inside = true;
                for (var i = 0; i < 3; i++)
                {
                    float o = Axis(origin, i), d = Axis(dir, i), lo = Axis(min, i), hi = Axis(max, i);
                    if (o < lo || o > hi) inside = false;
                    if (d == 0)
                    {
                        if (o < lo || o > hi) far = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > near) { near = t1; face = i; }
                    if (t2 < far) far = t2;
                }
                if (inside || near > far || near < 0 || near > maxDistance || near >= best) continue;
                best = near;
                var n = Vector3.zero;
                var s = Axis(dir, face) > 0 ? -1f : 1f;
                if (face == 0) n.x = s; else if (face == 1) n.y = s; else n.z = s;
                hit = new RaycastHit { collider = c, point = origin + dir * near, distance = near, normal = n };
            }
            return hit.collider is object;
        }

        internal static void Step(float dt)
        {
            foreach (var rb in Engine.All<Rigidbody>()) rb.Step(dt);

            var live = Engine.All<Collider>().Where(c => c.enabled).ToList();
            pairs.RemoveAll(p => !p.a.Live || !p.b.Live);
            var now = new List<(Collider a, Collider b)>();
            for (var i = 0; i < live.Count; i++)
                for (var j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // A trigger pair needs no Rigidbody here, where Unity needs one on either
                    // collider, and no OnTriggerStay is ever sent.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b)) now.Add((a, b));
                }
            var exits = pairs.Where(p => !Has(now, p)).ToList();
            var enters = now.Where(p => !Has(pairs, p)).ToList();
            pairs = now;
            foreach (var p in exits)
            {
                if (p.a.Live && p.b.Live) Engine.Send(p.a.gameObject, "OnTriggerExit", p.b);
                if (p.a.Live && p.b.Live) Engine.Send(p.b.gameObject, "OnTriggerExit", p.a);
            }
            foreach (var p in enters)
            {
                if (Has(pairs, p)) Engine.Send(p.a.gameObject, "OnTriggerEnter", p.b);
                if (Has(pairs, p)) Engine.Send(p.b.gameObject, "OnTriggerEnter", p.a);
            }

            foreach (var ps in Engine.All<ParticleSystem>())
            {
                var own = ps.GetComponent<Collider>();
                if (!ps.isPlaying || own is null || !ps.gameObject.activeInHierarchy) continue;
                foreach (var c in Engine.All<Collider>())
                    if (c.enabled && c.gameObject != ps.gameObject && Overlap(own, c))
                        Engine.Send(ps.gameObject, "OnParticleCollision", c.gameObject);
            }
        }
    }
}
