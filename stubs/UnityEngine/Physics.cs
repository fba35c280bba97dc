// Stand-in for UnityEngine's physics: plain sphere/box colliders, ray and sphere casts, overlaps, Rigidbody motion with a plain contact response, trigger/collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Simulates rigid bodies and colliders in place of Unity's physics engine. Simulate first
    /// steps every Rigidbody, applying the forces, torques and MovePosition/MoveRotation targets
    /// gathered since the last step. It then tests every pair of live colliders and queues trigger
    /// and collision messages, which are sent only after all pairs are handled. Colliders reduce to
    /// world-space spheres or axis-aligned boxes, the same shapes the raycast, sphere-cast and
    /// overlap queries test. The static contact table persists between steps to tell new touches
    /// from ongoing ones, and a Host reset clears it along with the ignored layer pairs and
    /// gravity.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [field: SerializeField] public float mass { get; set; } = 1f;
        [field: SerializeField] public float drag { get; set; }
        [field: SerializeField] public float angularDrag { get; set; } = 0.05f;
        [field: SerializeField] public bool useGravity { get; set; } = true;
        [field: SerializeField] public bool isKinematic { get; set; }
        [field: SerializeField] public RigidbodyConstraints constraints { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;

        [field: NonSerialized] public Vector3 velocity { get; set; }
        [field: NonSerialized] public Vector3 angularVelocity { get; set; }

        /// <summary>The body's pose is its Transform's: setting it moves the object at once; after MovePosition
        /// it reads the target, so moves given in frames between two steps add up.</summary>
        public Vector3 position { get { return pendingPosition ?? transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        [NonSerialized] internal Vector3? pendingPosition;
        [NonSerialized] internal Quaternion? pendingRotation;
        [NonSerialized] internal Vector3 accel, deltaV, angAccel, deltaAngV; // applied at the next physics step
        [NonSerialized] internal Vector3 stepVelocity;                      // how fast it moved in the last step

        /// <summary>Moves the body to position at the next physics step.</summary>
        public void MovePosition(Vector3 position) { pendingPosition = position; }
        public void MoveRotation(Quaternion rot) { pendingRotation = rot; }

        /// <summary>The force takes effect at the next physics step, with the mass the body has now.</summary>
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { Apply(force, mode, ref accel, ref deltaV); }

        /// <summary>Torque over a plain inertia equal to the mass.</summary>
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode) { Apply(torque, mode, ref angAccel, ref deltaAngV); }

        /// <summary>Forces and impulses divide by the mass; accelerations and velocity changes don't.</summary>
        void Apply(Vector3 v, ForceMode mode, ref Vector3 acceleration, ref Vector3 velocityChange)
        {
            float m = mass > 0f ? mass : 1f;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) v *= 1f / m;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) acceleration += v;
            else velocityChange += v;
        }

        internal bool isDynamic { get { return !isKinematic; } }

        internal void Step(float dt)
        {
            var tr = transform;
            var before = tr.position;
            if (isKinematic)
            {
                if (pendingPosition.HasValue) tr.position = pendingPosition.Value;
                if (pendingRotation.HasValue) tr.rotation = pendingRotation.Value;
            }
            else
            {
                var v = velocity + accel * dt + deltaV;
                if (useGravity) v += Physics.gravity * dt;
                v *= Math.Max(0f, 1f - drag * dt);
                v = new Vector3((constraints & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : v.x,
                                (constraints & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : v.y,
                                (constraints & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : v.z);
                velocity = v;

                var w = angularVelocity + angAccel * dt + deltaAngV;
                w *= Math.Max(0f, 1f - angularDrag * dt);
                w = new Vector3((constraints & RigidbodyConstraints.FreezeRotationX) != 0 ? 0f : w.x,
                                (constraints & RigidbodyConstraints.FreezeRotationY) != 0 ? 0f : w.y,
                                (constraints & RigidbodyConstraints.FreezeRotationZ) != 0 ? 0f : w.z);
                if (maxAngularVelocity >= 0f && w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
                angularVelocity = w;

                tr.position = (pendingPosition ?? before) + v * dt;
                var rot = pendingRotation ?? tr.rotation;
                if (w.sqrMagnitude > 0f) rot = Quaternion.Euler(w * (dt * Mathf.Rad2Deg)) * rot;
                if (pendingRotation.HasValue || w.sqrMagnitude > 0f) tr.rotation = rot;
            }
            stepVelocity = dt > 0f ? (tr.position - before) * (1f / dt) : Vector3.zero;
            pendingPosition = null;
            pendingRotation = null;
            accel = deltaV = angAccel = deltaAngV = Vector3.zero;
        }
    }

    /// <summary>A collider's shape in world space: a sphere, or a box aligned with the world axes.</summary>
    internal struct WorldShape
    {
        public bool box;
        public Vector3 center;
        public float radius;
        public Vector3 half;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [field: SerializeField] public bool isTrigger { get; set; }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>The Rigidbody on this object or the nearest parent, or null.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }


        /// <summary>A plain Collider counts as a sphere of radius 0.5.</summary>
        internal virtual WorldShape Shape() { return Physics.SphereShape(transform, Vector3.zero, 0.5f); }
    }

    public class SphereCollider : Collider
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;
        [field: SerializeField] public Vector3 center { get; set; }
        internal override WorldShape Shape() { return Physics.SphereShape(transform, center, radius); }
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;
        [field: SerializeField] public Vector3 center { get; set; }
        /// <summary>
        /// The box keeps only the object's position and lossy scale and ignores its rotation, so a
        /// rotated box is tested as an axis-aligned one; in Unity, a box collider turns with its
        /// object.
        /// </summary>
        internal override WorldShape Shape()
        {
            var s = transform.lossyScale;
            return new WorldShape
            {
                box = true,
                center = transform.TransformPoint(center),
                half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f
            };
        }
    }

    public class Collision
    {
        /// <summary>The other collider.</summary>
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        /// <summary>The other side's Rigidbody object, else its collider's object, as in Unity.</summary>
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
        /// <summary>Plain estimate: relative velocity at contact times the effective mass.</summary>
        public Vector3 impulse { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get; set; } = defaultGravity;

        sealed class Contact { public Collider a, b; public bool trigger; }
        static readonly Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        static readonly HashSet<int> ignoredLayers = new HashSet<int>();

        static Physics()
        {
            Host.onReset += () => { contacts.Clear(); ignoredLayers.Clear(); gravity = defaultGravity; };
        }

        /// <summary>The project's layer collision matrix, as the start sets it: colliders on these two layers never touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            // Unity's method also takes a third ignore argument that can turn a pair back on. Here
            // there is none, so an ignored layer pair stays ignored until the Host reset clears
            // the set.
            ignoredLayers.Add(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
        }

        internal static WorldShape SphereShape(Transform t, Vector3 center, float radius)
        {
            var s = t.lossyScale;
            float k = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new WorldShape { center = t.TransformPoint(center), radius = radius * k };
        }

        static bool Live(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        static List<Collider> LiveColliders(int layerMask)
        {
            var list = new List<Collider>();
            foreach (var c in Host.AllComponents<Collider>())
                if (Live(c) && ((1 << c.gameObject.layer) & layerMask) != 0) list.Add(c);
            return list;
        }

        // ---------------- queries (they hit triggers too, as Unity's default does) ----------------

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask);
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);
        }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>Every live collider on the mask that the sphere touches.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var found = new List<Collider>();
            var probe = new WorldShape { center = position, radius = radius };
            foreach (var c in LiveColliders(layerMask))
                if (Overlap(probe, c.Shape())) found.Add(c);
            return found.ToArray();
        }

        /// <summary>A sphere of radius r (0 for a ray) moved along dir; the nearest collider it enters.
        /// Colliders it starts inside are not hit, as in Unity.</summary>
        static bool Cast(Vector3 origin, float r, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            if (direction.sqrMagnitude == 0f) return false;
            var d = direction.normalized;
            bool any = false;
            float best = maxDistance;
            foreach (var c in LiveColliders(layerMask))
            {
                var s = c.Shape();
                if (!(s.box ? CastBox(origin, d, r, s, out float t, out Vector3 n) : CastSphere(origin, d, r, s, out t, out n))) continue;
                if (t > best) continue;
                best = t;
                any = true;
                hitInfo = new RaycastHit { collider = c, distance = t, normal = n, point = origin + d * t - n * r };
            }
            return any;
        }

        static bool CastSphere(Vector3 o, Vector3 d, float r, WorldShape s, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            float R = s.radius + r;
            var m = o - s.center;
            float c = Vector3.Dot(m, m) - R * R;
            if (c <= 0f) return false;
            float b = Vector3.Dot(m, d);
            if (b > 0f) return false;
            float disc = b * b - c;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) return false;
            n = (o + d * t - s.center).normalized;
            return true;
        }

        static bool CastBox(Vector3 o, Vector3 d, float r, WorldShape s, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            float[] oc = { o.x - s.center.x, o.y - s.center.y, o.z - s.center.z };
            float[] dc = { d.x, d.y, d.z };
            float[] h = { s.half.x + r, s.half.y + r, s.half.z + r };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dc[i]) < 1e-9f)
                {
                    if (oc[i] < -h[i] || oc[i] > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - oc[i]) / dc[i], t2 = (h[i] - oc[i]) / dc[i];
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false; // starts inside, or the box is behind
            t = tmin;
            float sign = dc[axis] > 0f ? -1f : 1f;
            n = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            return true;
        }

        static bool Overlap(WorldShape a, WorldShape b)
        {
            if (!a.box && !b.box) return (a.center - b.center).sqrMagnitude <= (a.radius + b.radius) * (a.radius + b.radius);
            if (a.box && b.box)
                return Math.Abs(a.center.x - b.center.x) <= a.half.x + b.half.x
                    && Math.Abs(a.center.y - b.center.y) <= a.half.y + b.half.y
                    && Math.Abs(a.center.z - b.center.z) <= a.half.z + b.half.z;
            var box = a.box ? a : b;
            var sph = a.box ? b : a;
            var p = sph.center - box.center;
            var q = new Vector3(Math.Clamp(p.x, -box.half.x, box.half.x), Math.Clamp(p.y, -box.half.y, box.half.y), Math.Clamp(p.z, -box.half.z, box.half.z));
            return (p - q).sqrMagnitude <= sph.radius * sph.radius;
        }

        // ---------------- the physics step ----------------

        /// <summary>One physics step: moves the Rigidbodies, puts a moving body back out of a solid collider without
        /// one, then sends OnTriggerEnter/OnTriggerExit (a trigger involved) or OnCollisionEnter (a non-kinematic
        /// body involved) for pairs that began or stopped touching.</summary>
        public static void Simulate(float step)
        {
            // No OnTriggerStay, OnCollisionStay or OnCollisionExit is ever sent, so a solid
            // contact only ever produces OnCollisionEnter; Unity sends all three.
            foreach (var rb in Host.AllComponents<Rigidbody>())
                if (rb) rb.Step(step);

            var cols = LiveColliders(AllLayers);
            var bodies = new Rigidbody[cols.Count];
            var shapes = new WorldShape[cols.Count];
            for (int i = 0; i < cols.Count; i++) { bodies[i] = cols[i].attachedRigidbody; shapes[i] = cols[i].Shape(); }

            var touching = new HashSet<long>();
            var messages = new List<Action>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null) continue;
                    if (ra != null && ReferenceEquals(ra, rb)) continue;
                    int la = a.gameObject.layer, lb = b.gameObject.layer;
                    if (ignoredLayers.Contains(Math.Min(la, lb) * 32 + Math.Max(la, lb))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !(ra != null && ra.isDynamic) && !(rb != null && rb.isDynamic)) continue;
                    if (!Overlap(shapes[i], shapes[j])) continue;
                    if (!trigger) PushOut(cols, bodies, shapes, i, j);
                    long key = Key(a, b);
                    touching.Add(key);
                    if (contacts.ContainsKey(key)) continue;
                    contacts[key] = new Contact { a = a, b = b, trigger = trigger };
                    if (trigger)
                    {
                        messages.Add(() => Send(a, ra, "OnTriggerEnter", b));
                        messages.Add(() => Send(b, rb, "OnTriggerEnter", a));
                    }
                    else
                    {
                        var va = ra != null ? ra.stepVelocity : Vector3.zero;
                        var vb = rb != null ? rb.stepVelocity : Vector3.zero;
                        bool da = ra != null && ra.isDynamic, db = rb != null && rb.isDynamic;
                        float m = da && db ? ra.mass * rb.mass / Math.Max(1e-6f, ra.mass + rb.mass) : da ? ra.mass : rb.mass;
                        var rel = vb - va;
                        var forA = new Collision { collider = b, rigidbody = rb, relativeVelocity = rel, impulse = rel * m };
                        var forB = new Collision { collider = a, rigidbody = ra, relativeVelocity = rel * -1f, impulse = rel * -m };
                        messages.Add(() => Send(a, ra, "OnCollisionEnter", forA));
                        messages.Add(() => Send(b, rb, "OnCollisionEnter", forB));
                    }
                }

            // Pairs that stopped touching. A collider that was disabled, deactivated or destroyed gets no exit message, as in Unity.
            var ended = new List<long>();
            foreach (var kv in contacts) if (!touching.Contains(kv.Key)) ended.Add(kv.Key);
            foreach (var key in ended)
            {
                var c = contacts[key];
                contacts.Remove(key);
                if (!c.trigger || !Live(c.a) || !Live(c.b)) continue;
                Collider a = c.a, b = c.b;
                messages.Add(() => Send(a, a.attachedRigidbody, "OnTriggerExit", b));
                messages.Add(() => Send(b, b.attachedRigidbody, "OnTriggerExit", a));
            }

            foreach (var send in messages) send();
        }

        /// <summary>The contact response: a non-kinematic body in a solid collider with no body or a kinematic one is put
        /// back to its surface along the axis of least overlap, unless its constraints freeze that axis.</summary>
        static void PushOut(List<Collider> cols, Rigidbody[] bodies, WorldShape[] shapes, int i, int j)
        {
            bool di = bodies[i] != null && bodies[i].isDynamic, dj = bodies[j] != null && bodies[j].isDynamic;
            // Two non-kinematic bodies are left overlapping, and the contact never changes any
            // body's velocity. Unity separates both bodies and removes the velocity that points
            // into the surface.
            if (di == dj) return;
            int m = di ? i : j, s = di ? j : i;
            Vector3 em = Extent(shapes[m]), es = Extent(shapes[s]), d = shapes[m].center - shapes[s].center;
            int axis = 0;
            float depth = float.PositiveInfinity;
            for (int k = 0; k < 3; k++)
            {
                float o = em[k] + es[k] - Math.Abs(d[k]);
                if (o < depth) { depth = o; axis = k; }
            }
            if (depth <= 0f || (bodies[m].constraints & (RigidbodyConstraints)(2 << axis)) != 0) return;
            var push = Vector3.zero;
            push[axis] = d[axis] < 0f ? -depth : depth;
            bodies[m].transform.position += push;
            shapes[m] = cols[m].Shape();
        }

        static Vector3 Extent(WorldShape s) { return s.box ? s.half : new Vector3(s.radius, s.radius, s.radius); }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { var t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }

        /// <summary>To the collider's object, and to its Rigidbody's object when that is another one.</summary>
        static void Send(Collider self, Rigidbody body, string message, object arg)
        {
            if (!self) return;
            var go = self.gameObject;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body && body.gameObject != go) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
