// Stand-in for the engine's physics: colliders as simple shapes (a sphere, or an axis-aligned box after scale),
// rigidbodies that hold their state and move by their velocity, scene queries answered from the enabled
// colliders of active objects, and trigger/collision messages raised once per frame on Host.PhysicsStep.
// Bodies that use gravity fall; there is no contact response, except that a falling body lands on the top of a solid collider.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1 }

    public class Collider : Component
    {
        static Collider() => Physics.Register();

        /// <summary>Every collider made: the scene queries look through these rather than through every object.</summary>
        internal static readonly List<Collider> Made = new List<Collider>();

        public Collider() => Made.Add(this);

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or its nearest parent that has one (Unity's attachedRigidbody).</summary>
        internal Rigidbody Body => gameObject?.GetComponentInParent<Rigidbody>();

        /// <summary>The world-space shape the queries use; false when the collider has none.</summary>
        internal virtual bool TryShape(out Shape shape)
        {
            shape = default;
            return false;
        }

        internal bool Live => !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool TryShape(out Shape shape)
        {
            Vector3 s = transform.lossyScale;
            shape = Shape.Sphere(transform.TransformPoint(center), radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))));
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool TryShape(out Shape shape)
        {
            shape = Shape.Box(transform.TransformPoint(center), Shape.Abs(Vector3.Scale(size, transform.lossyScale)) / 2f);
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>The axis of the capsule: 0 X, 1 Y, 2 Z.</summary>
        public int direction { get; set; } = 1;

        internal override bool TryShape(out Shape shape)
        {
            float half = Math.Max(height / 2f, radius);
            var local = new Vector3(direction == 0 ? half : radius, direction == 1 ? half : radius, direction == 2 ? half : radius);
            shape = Shape.Box(transform.TransformPoint(center), Shape.Abs(Vector3.Scale(local, transform.lossyScale)));
            return true;
        }
    }

    /// <summary>A vehicle wheel: holds its torque and steering; its motor torque pushes its body the way it faces (as torque over its radius); it takes no part in the queries.</summary>
    public class WheelCollider : Collider
    {
        public float motorTorque { get; set; }
        public float steerAngle { get; set; }
        public float radius { get; set; } = 0.5f;

        internal void Push()
        {
            if (!Live || gameObject.OwnerScene == null || motorTorque == 0f || !(Body is Rigidbody body) || body.isKinematic) return;
            body.AddForce(transform.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward * (motorTorque / radius), ForceMode.Force);
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }
    }

    public class Rigidbody : Component
    {
        static Rigidbody() => Physics.Register();

        /// <summary>Every rigidbody made: the step moves these.</summary>
        internal static readonly List<Rigidbody> Made = new List<Rigidbody>();

        public Rigidbody() => Made.Add(this);

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public Vector3 centerOfMass { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        /// <summary>Changes the velocity by the force over the body's mass (a Force or Acceleration over this frame's step; an Acceleration or VelocityChange whatever the mass); none when kinematic.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
            velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.deltaTime : force;
        }
    }

    /// <summary>What OnCollisionEnter receives: the transform of the other collider's rigidbody (or of the collider).</summary>
    public class Collision
    {
        public Transform transform { get; }

        internal Collision(Collider other) => transform = other.Body != null ? other.Body.transform : other.transform;
    }

    /// <summary>A collider's world shape: a sphere (Radius &gt;= 0) or an axis-aligned box (Extents).</summary>
    internal readonly struct Shape
    {
        public readonly Vector3 Center, Extents;
        public readonly float Radius;

        private Shape(Vector3 center, Vector3 extents, float radius) { Center = center; Extents = extents; Radius = radius; }

        public static Shape Sphere(Vector3 c, float r) => new Shape(c, new Vector3(r, r, r), r);
        public static Shape Box(Vector3 c, Vector3 extents) => new Shape(c, extents, -1f);
        public static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        public Shape Raised(float dy) => new Shape(Center + new Vector3(0f, dy, 0f), Extents, Radius);

        private bool IsSphere => Radius >= 0f;

        public Vector3 ClosestPoint(Vector3 p)
        {
            if (IsSphere)
            {
                Vector3 d = p - Center;
                return d.magnitude <= Radius ? p : Center + d.normalized * Radius;
            }
            Vector3 min = Center - Extents, max = Center + Extents;
            return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        }

        public bool Overlaps(Vector3 c, float r) => (ClosestPoint(c) - c).sqrMagnitude <= r * r;

        public bool Overlaps(Shape o)
        {
            if (o.IsSphere) return Overlaps(o.Center, o.Radius);
            if (IsSphere) return o.Overlaps(Center, Radius);
            Vector3 d = Abs(Center - o.Center), e = Extents + o.Extents;
            return d.x <= e.x && d.y <= e.y && d.z <= e.z;
        }

        /// <summary>
        /// Where a sphere of <paramref name="radius"/> (0: a ray) moving from <paramref name="o"/> along the unit
        /// direction <paramref name="d"/> first touches the shape: the distance, or null; <paramref name="inside"/> when it starts touching.
        /// </summary>
        public float? Sweep(Vector3 o, Vector3 d, float radius, out bool inside)
        {
            inside = false;
            if (IsSphere)
            {
                float r = Radius + radius;
                Vector3 oc = o - Center;
                float b = Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - r * r;
                if (c <= 0f) { inside = true; return 0f; }
                float disc = b * b - c;
                if (disc < 0f || b > 0f) return null;
                return -b - (float)Math.Sqrt(disc);
            }
            Vector3 min = Center - Extents - Vector3.one * radius, max = Center + Extents + Vector3.one * radius;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z, hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(da) < 1e-8f)
                {
                    if (oa < lo || oa > hi) return null;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return null;
            }
            if (tMax < 0f) return null;
            if (tMin <= 0f) { inside = true; return 0f; }
            return tMin;
        }
    }

    public static class Physics
    {
        // The colliding pairs of the last step: true for a trigger pair, false for a collision pair.
        private static readonly Dictionary<(Collider, Collider), bool> Contacts = new Dictionary<(Collider, Collider), bool>();

        static Physics()
        {
            Host.PhysicsStep += Step;
            Host.ResetStatics += Contacts.Clear;
        }

        /// <summary>Makes sure the step runs once a collider or rigidbody exists.</summary>
        internal static void Register() { }

        // ---------- queries ----------
        private static IEnumerable<(Collider c, Shape s)> Shapes(int layerMask)
        {
            Collider.Made.RemoveAll(c => c.destroyed);
            foreach (Collider c in Collider.Made.ToArray())
            {
                GameObject go = c.gameObject;
                if (go == null || go.destroyed || go.OwnerScene == null) continue;
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                if (c.Live && c.TryShape(out Shape s)) yield return (c, s);
            }
        }

        /// <summary>The colliders a sphere (radius 0: a ray) meets along its way, nearest first.</summary>
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, bool keepStarting)
        {
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            if (d == Vector3.zero) return hits;
            foreach ((Collider c, Shape s) in Shapes(layerMask))
            {
                float? t = s.Sweep(origin, d, radius, out bool inside);
                if (t == null || t.Value > maxDistance || (inside && !keepStarting)) continue;
                Vector3 point = inside ? (radius > 0f ? Vector3.zero : origin) : s.ClosestPoint(origin + d * (t.Value + radius));
                hits.Add(new RaycastHit { collider = c, distance = t.Value, point = point });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static int Fill(List<RaycastHit> hits, RaycastHit[] results)
        {
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = Cast(origin, direction, 0f, maxDistance, layerMask, false).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance, int layerMask) =>
            Fill(Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, false), results);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, false).FirstOrDefault();
            return hitInfo.collider != null;
        }

        /// <summary>As Unity's: colliders the sphere already touches at its start come first, at distance 0.</summary>
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask) =>
            Fill(Cast(origin, direction, radius, maxDistance, layerMask, true), results);

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            Collider[] found = Shapes(layerMask).Where(p => p.s.Overlaps(position, radius))
                .OrderBy(p => (p.s.ClosestPoint(position) - position).sqrMagnitude).Select(p => p.c).ToArray();
            int n = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, n);
            return n;
        }

        // ---------- the step: bodies move, then contacts raise their messages ----------
        private static void Step()
        {
            var live = Shapes(~0).ToList();
            foreach (Collider c in Collider.Made.ToArray())
                if (c is WheelCollider wheel) wheel.Push();
            Rigidbody.Made.RemoveAll(b => b.destroyed);
            foreach (Rigidbody rb in Rigidbody.Made.ToArray())
            {
                GameObject go = rb.gameObject;
                if (go != null && !go.destroyed && go.OwnerScene != null && go.activeInHierarchy && go.GetComponent<Rigidbody>() == rb && !rb.isKinematic) Move(rb, live);
            }

            live = Shapes(~0).ToList();
            var now = new Dictionary<(Collider, Collider), bool>();
            Rigidbody[] bodies = live.Select(p => p.c.Body).ToArray();
            for (int i = 0; i < live.Count; i++)
            {
                if (bodies[i] == null) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    Collider a = live[i].c, b = live[j].c;
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == rb || (rb != null && j < i)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && ra.isKinematic && (rb == null || rb.isKinematic)) continue;
                    if (!live[i].s.Overlaps(live[j].s)) continue;
                    now[a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a)] = trigger;
                }
            }

            foreach (var pair in now)
                Send(pair.Key, pair.Value, Contacts.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in Contacts.ToArray())
                if (!now.ContainsKey(pair.Key) && pair.Key.Item1.Live && pair.Key.Item2.Live) Send(pair.Key, pair.Value, "Exit");
            Contacts.Clear();
            foreach (var pair in now) Contacts[pair.Key] = pair.Value;
        }

        /// <summary>Unity's default gravity, which bodies that use it fall by.</summary>
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>
        /// Moves a body by its velocity over the frame (gravity added first, when it uses it), slowed by its drag. A body that falls onto the top of a
        /// solid collider stops there (its vertical velocity becomes 0): the one contact the stand-in resolves.
        /// </summary>
        private static void Move(Rigidbody rb, List<(Collider c, Shape s)> live)
        {
            float dt = Time.deltaTime;
            if (rb.useGravity) rb.velocity += gravity * dt;
            Vector3 v = rb.velocity;
            if (v == Vector3.zero || dt <= 0f) return;
            Transform t = rb.transform;
            t.position += new Vector3(v.x, 0f, v.z) * dt;
            Collider[] own = v.y < 0f ? rb.GetComponentsInChildren<Collider>().Where(c => c.Live && !c.isTrigger && c.Body == rb).ToArray() : new Collider[0];
            float[] bottoms = own.Select(c => c.TryShape(out Shape s) ? s.Center.y - s.Extents.y : float.NegativeInfinity).ToArray();
            t.position += new Vector3(0f, v.y * dt, 0f);
            float lift = 0f;
            for (int i = 0; i < own.Length; i++)
            {
                if (!own[i].TryShape(out Shape after)) continue;
                foreach ((Collider c, Shape s) in live)
                {
                    float top = s.Center.y + s.Extents.y;
                    // Swept down: it lands on a solid top it passed in this step (however long the step), where it is over it.
                    float bottom = after.Center.y - after.Extents.y;
                    if (!c.isTrigger && c.Body != rb && bottoms[i] >= top - 1e-4f && bottom < top && s.Overlaps(after.Raised(top - bottom - 1e-4f)))
                        lift = Math.Max(lift, top - bottom);
                }
            }
            if (lift > 0f)
            {
                t.position += new Vector3(0f, lift, 0f);
                v.y = 0f;
            }
            rb.velocity = v * Mathf.Clamp01(1f - rb.drag * dt);
        }

        /// <summary>OnTrigger*/OnCollision* on the scripts of each collider's object and of its rigidbody's object (disabled ones too, as Unity does).</summary>
        private static void Send((Collider a, Collider b) pair, bool trigger, string phase)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Notify(pair.a, pair.b, message, trigger);
            Notify(pair.b, pair.a, message, trigger);
        }

        private static void Notify(Collider self, Collider other, string message, bool trigger)
        {
            object arg = trigger ? other : (object)new Collision(other);
            GameObject go = self.gameObject, bodyGo = self.Body?.gameObject;
            foreach (GameObject target in bodyGo != null && bodyGo != go ? new[] { go, bodyGo } : new[] { go })
            foreach (Component c in target.ComponentList.ToArray())
                if (c is MonoBehaviour mb && mb.Awoken && !mb.destroyed) mb.CallMessage(message, arg);
        }
    }
}
