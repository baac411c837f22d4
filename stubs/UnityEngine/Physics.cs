// Stand-in for the Unity engine's physics, and a plain one. Every collider is a world-space
// axis-aligned box: its center placed by the transform, its size scaled by the transform's scale,
// the rotation ignored. Raycast, Linecast, OverlapSphere and CapsuleCast test those boxes, triggers
// too; a ray that starts inside a box passes out of it. A Rigidbody integrates gravity, drag and
// velocity each fixed step and stops against the boxes of other objects, with friction but no
// bounce or spin from contacts; a new contact sends OnCollisionEnter. CharacterController.Move slides a box
// along the others and steps up onto low ones. WheelColliders push and turn their Rigidbody like a
// toy car. Trigger overlaps send OnTriggerEnter and OnTriggerExit after each fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rigidbody's fixed tick and CharacterController.Move both move their box through MoveBox. A
    /// Rigidbody passes the contacts it gets to Touch, which queues an OnCollisionEnter for each
    /// side of a new pair. Physics.Step, run after the bodies have moved, first prunes destroyed
    /// colliders and sends that queue. It then recomputes the trigger pairs from the live
    /// colliders.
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

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    [Serializable]
    public struct Bounds
    {
        Vector3 m_Center, m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        public Vector3 min { get { return m_Center - m_Extents; } }
        public Vector3 max { get { return m_Center + m_Extents; } }

        public bool Intersects(Bounds bounds)
        {
            Vector3 lo = min, hi = max, blo = bounds.min, bhi = bounds.max;
            return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
        }
        public Vector3 ClosestPoint(Vector3 point) { return Vector3.Max(min, Vector3.Min(max, point)); }

        internal static Bounds FromMinMax(Vector3 lo, Vector3 hi) { return new Bounds((lo + hi) * 0.5f, hi - lo); }
        public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        Vector3 m_Point, m_Normal;
        float m_Distance;

        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        /// <summary>As in the engine: the Rigidbody's transform if the collider has one, else the collider's.</summary>
        public Transform transform
        {
            get
            {
                Rigidbody rb = rigidbody;
                return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null;
            }
        }
    }

    public struct ContactPoint
    {
        internal Vector3 m_Normal;
        public Vector3 normal { get { return m_Normal; } }
    }

    /// <summary>What OnCollisionEnter receives: the other side of the contact.</summary>
    public class Collision
    {
        readonly Collider m_Collider;
        readonly ContactPoint[] m_Contacts;

        internal Collision(Collider other, Vector3 normal)
        {
            m_Collider = other;
            // Each Collision has a single contact, and its only data is the axis-aligned normal of
            // the box face. In Unity, a Collision lists the real contact points, each with a
            // point, a separation and both colliders.
            m_Contacts = new[] { new ContactPoint { m_Normal = normal } };
        }

        public GameObject gameObject { get { Rigidbody rb = m_Collider.attachedRigidbody; return rb != null ? rb.gameObject : m_Collider.gameObject; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }

    // ---- colliders --------------------------------------------------------------------------------
    /// <summary>Base of the colliders: a world-space box that Shape gives in the transform's space.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal Collider() { Physics.s_Colliders.Add(this); }

        /// <summary>The box's center and size before the transform places and scales it.</summary>
        internal virtual void Shape(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.zero; }

        public Rigidbody attachedRigidbody { get { return m_GameObject != null ? GetComponentInParent<Rigidbody>() : null; } }

        public Bounds bounds
        {
            get
            {
                Vector3 c, s;
                Shape(out c, out s);
                Transform t = transform;
                Vector3 size = Vector3.Scale(s, t.lossyScale);
                return new Bounds(t.TransformPoint(c), new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void Shape(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        /// <summary>
        /// The sphere's box scales separately along each axis by lossyScale, so a non-uniform scale
        /// stretches it. Unity keeps a sphere round and scales its radius by the largest axis of
        /// the scale.
        /// </summary>
        internal override void Shape(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * (2 * radius); }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public float stepOffset = 0.3f;
        [NonSerialized] CollisionFlags m_Flags;

        internal override void Shape(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius); }


        /// <summary>Moves by motion, sliding along and pushed out of the non-trigger colliders of other objects.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            m_Flags = CollisionFlags.None;
            if (m_Destroyed || !enabled || !m_GameObject.activeInHierarchy) return m_Flags;
            Transform t = transform;
            Transform root = t.root;
            List<Physics.Contact> contacts = new List<Physics.Contact>();
            // Move sends no OnControllerColliderHit for what it touches, unlike Unity, which sends
            // it to the controller's object for each hit during the move.
            Vector3 moved = Physics.MoveBox(bounds, motion, c => c.transform.root != root, stepOffset, contacts);
            t.position += moved;
            foreach (Physics.Contact k in contacts)
                m_Flags |= k.normal.y > 0.5f ? CollisionFlags.Below : k.normal.y < -0.5f ? CollisionFlags.Above : CollisionFlags.Sides;
            return m_Flags;
        }
    }

    /// <summary>A box of the wheel's size; its torques and steer angle drive the Rigidbody above it.</summary>
    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        [NonSerialized] public float motorTorque;
        [NonSerialized] public float brakeTorque;
        [NonSerialized] public float steerAngle;
        [NonSerialized] float m_Spin;

        internal override void Shape(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * (2 * radius); }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.TransformPoint(center);
            quat = transform.rotation * Quaternion.Euler(m_Spin, steerAngle, 0);
        }

        internal float WorldRadius { get { return radius * Math.Abs(transform.lossyScale.y); } }
        internal void Spin(float degrees) { m_Spin = (m_Spin + degrees) % 360f; }
    }

    // ---- rigidbody --------------------------------------------------------------------------------
    public class Rigidbody : Component, IFixedTick
    {
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// Nothing in this stub reads centerOfMass. In Unity it sets the point that forces and
        /// rotation act about.
        /// </summary>
        public Vector3 centerOfMass;
        [NonSerialized] public Vector3 velocity;
        [NonSerialized] Vector3 m_Acceleration;
        [NonSerialized] bool m_Grounded;
        const float Friction = 0.6f;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            float m = Math.Max(mass, 1e-7f);
            switch (mode)
            {
                case ForceMode.Force: m_Acceleration += force / m; break;
                case ForceMode.Acceleration: m_Acceleration += force; break;
                case ForceMode.Impulse: velocity += force / m; break;
                default: velocity += force; break;
            }
        }

        /// <summary>A force away from the point (lowered by upwardsModifier), falling off to nothing at radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            List<Collider> own = new List<Collider>();
            OwnColliders(own, null);
            Vector3 center = transform.position, nearest = center;
            if (own.Count > 0)
            {
                Bounds box = Physics.Union(own);
                center = box.center;
                nearest = box.ClosestPoint(explosionPosition);
            }
            float distance = Vector3.Distance(nearest, explosionPosition);
            if (explosionRadius > 0 && distance > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1f - distance / explosionRadius : 1f;
            Vector3 dir = (center - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            if (dir == Vector3.zero) dir = Vector3.up;
            // The explosion changes only the body's velocity and gives no torque. In Unity, an
            // explosion force can also set the body spinning.
            AddForce(dir * (explosionForce * falloff), ForceMode.Force);
        }

        /// <summary>The enabled non-trigger colliders this body moves (not a CharacterController), and its wheels.</summary>
        void OwnColliders(List<Collider> solid, List<WheelCollider> wheels)
        {
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (!c.enabled || c.attachedRigidbody != this) continue;
                WheelCollider w = c as WheelCollider;
                if (w != null && wheels != null) wheels.Add(w);
                if (!c.isTrigger && !(c is CharacterController)) solid.Add(c);
            }
        }

        void IFixedTick.FixedTick(float dt)
        {
            Vector3 v = velocity + m_Acceleration * dt;
            m_Acceleration = Vector3.zero;
            if (useGravity) v += Physics.Gravity * dt;
            if (drag > 0) v *= Math.Max(0f, 1f - drag * dt);
            List<Collider> own = new List<Collider>();
            List<WheelCollider> wheels = new List<WheelCollider>();
            OwnColliders(own, wheels);
            if (wheels.Count > 0) Drive(wheels, ref v, dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            Transform t = transform;
            if (own.Count == 0)
            {
                t.position += v * dt;
                velocity = v;
                m_Grounded = false;
                return;
            }
            List<Physics.Contact> contacts = new List<Physics.Contact>();
            Vector3 moved = Physics.MoveBox(Physics.Union(own), v * dt, c => c.attachedRigidbody != this, 0f, contacts);
            t.position += moved;
            m_Grounded = false;
            foreach (Physics.Contact k in contacts)
            {
                float into = Vector3.Dot(v, k.normal);
                if (into < 0)
                {
                    v -= k.normal * into;
                    // Friction, as the engine's default material's: what is left of v slides along
                    // the contact and loses up to Friction times the speed it stopped. Wheels roll instead.
                    float sliding = v.magnitude;
                    if (wheels.Count == 0 && sliding > 0) v *= 1f - Math.Min(1f, Friction * -into / sliding);
                }
                if (k.normal.y > 0.5f) m_Grounded = true;
                Physics.Touch(this, Nearest(own, k.point), k.collider, k.normal);
            }
            velocity = v;
        }

        /// <summary>Wheels on the ground push along the body's forward axis, brake, and steer it about Y.</summary>
        void Drive(List<WheelCollider> wheels, ref Vector3 v, float dt)
        {
            Vector3 fwd = transform.forward;
            fwd.y = 0;
            if (fwd.sqrMagnitude < 1e-6f) return;
            fwd = fwd.normalized;
            float torque = 0, brake = 0, radius = 0, steer = 0, front = float.MinValue, back = float.MaxValue;
            int steering = 0;
            foreach (WheelCollider w in wheels)
            {
                torque += w.motorTorque;
                brake += Math.Abs(w.brakeTorque);
                radius += w.WorldRadius;
                if (w.steerAngle != 0) { steer += w.steerAngle; steering++; }
                float along = Vector3.Dot(w.transform.TransformPoint(w.center), fwd);
                front = Math.Max(front, along);
                back = Math.Min(back, along);
            }
            radius = Math.Max(radius / wheels.Count, 0.05f);
            float speed = Vector3.Dot(v, fwd);
            if (m_Grounded)
            {
                float m = Math.Max(mass, 1e-7f);
                speed += torque / (m * radius) * dt;
                speed = Mathf.MoveTowards(speed, 0f, brake / (m * radius) * dt);
                if (steering > 0 && (constraints & RigidbodyConstraints.FreezeRotationY) == 0)
                {
                    float wheelbase = front - back > 0.1f ? front - back : 2f;
                    float angle = Mathf.Clamp(steer / steering, -80f, 80f);
                    float yaw = speed * Mathf.Tan(angle * Mathf.Deg2Rad) / wheelbase * Mathf.Rad2Deg * dt;
                    Quaternion turn = Quaternion.AngleAxis(yaw, Vector3.up);
                    transform.rotation = turn * transform.rotation;
                    fwd = turn * fwd;
                }
                v = fwd * speed + Vector3.up * v.y;
            }
            foreach (WheelCollider w in wheels) w.Spin(speed * dt / radius * Mathf.Rad2Deg);
        }

        static Collider Nearest(List<Collider> own, Vector3 point)
        {
            Collider best = own[0];
            float bestD = float.MaxValue;
            foreach (Collider c in own)
            {
                float d = (c.bounds.ClosestPoint(point) - point).sqrMagnitude;
                if (d < bestD) { bestD = d; best = c; }
            }
            return best;
        }
    }

    // ---- queries, contacts and triggers -----------------------------------------------------------
    public static class Physics
    {
        /// <summary>The gap a moved box keeps from what stopped it.</summary>
        internal const float Skin = 0.005f;
        /// <summary>Overlaps thinner than this count as touching.</summary>
        internal const float Tolerance = 0.001f;

        /// <summary>Every collider made since the engine was configured, assets too; destroyed ones are pruned each step.</summary>
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        /// <summary>
        /// Gravity is fixed at this value here. In Unity, Physics.gravity is a settable value with
        /// the same default.
        /// </summary>
        internal static readonly Vector3 Gravity = new Vector3(0, -9.81f, 0);
        static Dictionary<long, Collider[]> s_TriggerPairs = new Dictionary<long, Collider[]>();
        static HashSet<long> s_Touching = new HashSet<long>(), s_TouchingNow = new HashSet<long>();
        static readonly List<KeyValuePair<Collider, Collision>> s_PendingCollisions = new List<KeyValuePair<Collider, Collision>>();

        internal struct Contact
        {
            internal Collider collider;
            internal Vector3 point, normal;
        }

        internal static void Reset()
        {
            s_Colliders.Clear();
            s_TriggerPairs.Clear();
            s_Touching.Clear();
            s_TouchingNow.Clear();
            s_PendingCollisions.Clear();
        }

        /// <summary>After the bodies moved: their new contacts' OnCollisionEnter, then trigger enters and exits.</summary>
        internal static void Step(float dt)
        {
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            HashSet<long> old = s_Touching;
            s_Touching = s_TouchingNow;
            s_TouchingNow = old;
            s_TouchingNow.Clear();
            KeyValuePair<Collider, Collision>[] pending = s_PendingCollisions.ToArray();
            s_PendingCollisions.Clear();
            // Only OnCollisionEnter is ever sent. Unity also sends OnCollisionStay on each step
            // that a pair keeps touching, and OnCollisionExit when it parts.
            foreach (KeyValuePair<Collider, Collision> p in pending) Send(p.Key, "OnCollisionEnter", p.Value);
            UpdateTriggers();
        }

        internal static bool Live(Collider c)
        {
            return !c.m_Destroyed && c.enabled && c.m_GameObject != null && c.m_GameObject.activeInHierarchy;
        }

        static long Key(Object a, Object b)
        {
            int x = a.m_InstanceID, y = b.m_InstanceID;
            if (x > y) { int z = x; x = y; y = z; }
            return ((long)x << 32) | (uint)y;
        }

        /// <summary>A message to the collider's object, and to its Rigidbody's object when that is another.</summary>
        static void Send(Collider self, string message, object arg)
        {
            if (self.m_Destroyed || self.m_GameObject == null) return;
            GameObject go = self.m_GameObject;
            Engine.SendMessage(go, message, arg, true, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.m_GameObject != go) Engine.SendMessage(rb.m_GameObject, message, arg, true, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>A body touched another collider this step; a touch that is new sends OnCollisionEnter to both sides.</summary>
        internal static void Touch(Rigidbody body, Collider self, Collider other, Vector3 normal)
        {
            Rigidbody otherBody = other.attachedRigidbody;
            long key = Key(body, otherBody != null ? (Object)otherBody : other);
            bool known = s_Touching.Contains(key) || s_TouchingNow.Contains(key);
            s_TouchingNow.Add(key);
            if (known) return;
            s_PendingCollisions.Add(new KeyValuePair<Collider, Collision>(self, new Collision(other, normal)));
            s_PendingCollisions.Add(new KeyValuePair<Collider, Collision>(other, new Collision(self, -normal)));
        }

        static bool Overlaps(Bounds a, Bounds b)
        {
            Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
            return alo.x < bhi.x && ahi.x > blo.x && alo.y < bhi.y && ahi.y > blo.y && alo.z < bhi.z && ahi.z > blo.z;
        }

        /// <summary>Pairs of a trigger and another collider that overlap, one side moving (a Rigidbody or a
        /// CharacterController), in different root objects. A pair whose boxes part exits; one whose collider is
        /// destroyed, disabled or deactivated just ends, as in the engine, with no OnTriggerExit.</summary>
        static void UpdateTriggers()
        {
            List<Collider> live = new List<Collider>();
            foreach (Collider c in s_Colliders) if (Live(c)) live.Add(c);
            int n = live.Count;
            Bounds[] boxes = new Bounds[n];
            bool[] moving = new bool[n];
            Transform[] roots = new Transform[n];
            for (int i = 0; i < n; i++)
            {
                boxes[i] = live[i].bounds;
                moving[i] = live[i] is CharacterController || live[i].attachedRigidbody != null;
                roots[i] = live[i].transform.root;
            }
            Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < n; i++)
            {
                if (!live[i].isTrigger) continue;
                for (int j = 0; j < n; j++)
                {
                    if (j == i || (live[j].isTrigger && j < i)) continue;
                    if (!moving[i] && !moving[j]) continue;
                    if (ReferenceEquals(roots[i], roots[j]) || !Overlaps(boxes[i], boxes[j])) continue;
                    long key = Key(live[i], live[j]);
                    if (!now.ContainsKey(key)) now[key] = new[] { live[i], live[j] };
                }
            }
            List<Collider[]> exits = new List<Collider[]>(), enters = new List<Collider[]>();
            foreach (KeyValuePair<long, Collider[]> p in s_TriggerPairs)
                if (!now.ContainsKey(p.Key) && Live(p.Value[0]) && Live(p.Value[1])) exits.Add(p.Value);
            foreach (KeyValuePair<long, Collider[]> p in now) if (!s_TriggerPairs.ContainsKey(p.Key)) enters.Add(p.Value);
            s_TriggerPairs = now;
            foreach (Collider[] p in exits) { Send(p[0], "OnTriggerExit", p[1]); Send(p[1], "OnTriggerExit", p[0]); }
            // No OnTriggerStay is sent. Unity sends it on each fixed step while a trigger pair
            // overlaps.
            foreach (Collider[] p in enters) { Send(p[0], "OnTriggerEnter", p[1]); Send(p[1], "OnTriggerEnter", p[0]); }
        }

        // ---- boxes ------------------------------------------------------------------------------
        internal static Bounds Union(List<Collider> colliders)
        {
            Bounds b = colliders[0].bounds;
            Vector3 lo = b.min, hi = b.max;
            for (int i = 1; i < colliders.Count; i++)
            {
                b = colliders[i].bounds;
                lo = Vector3.Min(lo, b.min);
                hi = Vector3.Max(hi, b.max);
            }
            return Bounds.FromMinMax(lo, hi);
        }

        /// <summary>Where a ray enters a box, at or after its origin and within maxT (in units of d).</summary>
        internal static bool RayBox(Vector3 o, Vector3 d, Bounds b, float maxT, out float t, out Vector3 normal)
        {
            t = 0;
            normal = Vector3.zero;
            Vector3 lo = b.min, hi = b.max;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float a = (lo[i] - o[i]) / d[i], z = (hi[i] - o[i]) / d[i];
                float near = Math.Min(a, z), far = Math.Max(a, z);
                if (near > enter) { enter = near; axis = i; }
                if (far < exit) exit = far;
            }
            if (axis < 0 || enter > exit || exit <= 0 || enter < 0 || enter > maxT) return false;
            t = enter;
            normal[axis] = d[axis] > 0 ? -1f : 1f;
            return true;
        }

        /// <summary>How deep a box overlaps another: the least overlap over the axes (negative when apart).</summary>
        static float Depth(Vector3 c, Vector3 ext, Bounds b)
        {
            Vector3 lo = b.min, hi = b.max;
            float depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
                depth = Math.Min(depth, Math.Min(c[i] + ext[i], hi[i]) - Math.Max(c[i] - ext[i], lo[i]));
            return depth;
        }

        /// <summary>When, as a fraction of m, a moving box comes within Skin of another; a box already that
        /// close counts at 0 if it moves closer. Sliding along a face does not hit it.</summary>
        static bool Sweep(Vector3 c, Vector3 ext, Vector3 m, Bounds b, out float t, out int axis)
        {
            t = 0;
            axis = -1;
            Vector3 grow = ext + Vector3.one * Skin;
            Vector3 lo = b.min - grow, hi = b.max + grow;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(m[i]) < 1e-9f)
                {
                    if (c[i] <= lo[i] + Tolerance || c[i] >= hi[i] - Tolerance) return false;
                    continue;
                }
                float a = (lo[i] - c[i]) / m[i], z = (hi[i] - c[i]) / m[i];
                float near = Math.Min(a, z), far = Math.Max(a, z);
                if (near > enter) { enter = near; axis = i; }
                if (far < exit) exit = far;
            }
            if (axis < 0 || enter > exit || exit <= 0 || enter > 1) return false;
            if (enter < 0 && -enter * Math.Abs(m[axis]) > Skin + Tolerance) return false;
            t = Math.Max(enter, 0f);
            return true;
        }

        /// <summary>Moves a box by motion: it stops against the kept non-trigger colliders (sliding on along
        /// them, stepping up onto ones no higher than stepOffset), then is pushed out of any it overlaps,
        /// along the axis of least overlap. Returns how far it moved; contacts get what it touched.</summary>
        internal static Vector3 MoveBox(Bounds box, Vector3 motion, Predicate<Collider> keep, float stepOffset, List<Contact> contacts)
        {
            Vector3 ext = box.extents, start = box.center, c = start;
            Vector3 reach = new Vector3(Math.Abs(motion.x), Math.Abs(motion.y), Math.Abs(motion.z)) + Vector3.one * (2 * (stepOffset + 2 * Skin));
            Bounds region = new Bounds(start + motion * 0.5f, box.size + reach);
            List<KeyValuePair<Collider, Bounds>> obstacles = new List<KeyValuePair<Collider, Bounds>>();
            foreach (Collider col in s_Colliders)
            {
                if (col.isTrigger || !Live(col)) continue;
                Bounds b = col.bounds;
                if (b.Intersects(region) && keep(col)) obstacles.Add(new KeyValuePair<Collider, Bounds>(col, b));
            }

            Vector3 rest = motion;
            for (int pass = 0; pass < 6 && rest.sqrMagnitude > 1e-12f; pass++)
            {
                int first = -1, axis = 0;
                float tFirst = float.MaxValue;
                for (int i = 0; i < obstacles.Count; i++)
                {
                    float t;
                    int a;
                    if (Depth(c, ext, obstacles[i].Value) > Tolerance) continue;
                    if (Sweep(c, ext, rest, obstacles[i].Value, out t, out a) && t < tFirst) { tFirst = t; first = i; axis = a; }
                }
                if (first < 0) { c += rest; break; }
                Bounds hit = obstacles[first].Value;
                float sign = rest[axis] > 0 ? -1f : 1f;
                c += rest * tFirst;
                rest *= 1f - tFirst;
                float rise = hit.max.y - (c.y - ext.y);
                if (axis != 1 && stepOffset > 0 && rise > 0 && rise <= stepOffset && Free(c + Vector3.up * (rise + Skin), ext, obstacles))
                {
                    c.y += rise + Skin;
                    continue;
                }
                c[axis] = sign > 0 ? hit.max[axis] + ext[axis] + Skin : hit.min[axis] - ext[axis] - Skin;
                rest[axis] = 0;
                Vector3 n = Vector3.zero;
                n[axis] = sign;
                contacts.Add(new Contact { collider = obstacles[first].Key, point = hit.ClosestPoint(c), normal = n });
            }

            for (int pass = 0; pass < 4; pass++)
            {
                bool pushed = false;
                foreach (KeyValuePair<Collider, Bounds> o in obstacles)
                {
                    Bounds b = o.Value;
                    if (Depth(c, ext, b) <= Tolerance) continue;
                    int axis = 0;
                    float sign = 1f, least = float.MaxValue;
                    for (int i = 0; i < 3; i++)
                    {
                        float up = b.max[i] - (c[i] - ext[i]), down = c[i] + ext[i] - b.min[i];
                        if (up < least) { least = up; axis = i; sign = 1f; }
                        if (down < least) { least = down; axis = i; sign = -1f; }
                    }
                    c[axis] += sign * (least + Skin);
                    Vector3 n = Vector3.zero;
                    n[axis] = sign;
                    contacts.Add(new Contact { collider = o.Key, point = b.ClosestPoint(c), normal = n });
                    pushed = true;
                }
                if (!pushed) break;
            }
            return c - start;
        }

        static bool Free(Vector3 c, Vector3 ext, List<KeyValuePair<Collider, Bounds>> obstacles)
        {
            foreach (KeyValuePair<Collider, Bounds> o in obstacles) if (Depth(c, ext, o.Value) > Tolerance) return false;
            return true;
        }

        /// <summary>The first enabled collider that a box of the given half-size, moving from origin along
        /// dir, meets within maxDistance (a ray when the half-size is zero); boxes it starts in are passed.</summary>
        static bool Cast(Vector3 origin, Vector3 dir, float maxDistance, Vector3 halfSize, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            if (dir.sqrMagnitude < 1e-12f || !(maxDistance >= 0)) return false;
            dir = dir.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in s_Colliders)
            {
                if (!Live(c)) continue;
                Bounds b = c.bounds;
                Bounds grown = b;
                grown.extents += halfSize;
                float t;
                Vector3 n;
                if (!RayBox(origin, dir, grown, best, out t, out n) || (found && t >= best)) continue;
                best = t;
                found = true;
                hit.m_Collider = c;
                hit.distance = t;
                hit.normal = n;
                hit.point = halfSize == Vector3.zero ? origin + dir * t : b.ClosestPoint(origin + dir * t);
            }
            return found;
        }

        /// <summary>
        /// There is no layer mask, so colliders on the Ignore Raycast layer are hit as well.
        /// Unity's default mask leaves them out.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            return Cast(origin, direction, maxDistance, Vector3.zero, out hitInfo);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            return Cast(ray.origin, ray.direction, maxDistance, Vector3.zero, out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            Vector3 d = end - start;
            return Cast(start, d, d.magnitude, Vector3.zero, out hitInfo);
        }

        /// <summary>The capsule is cast as the box around it; colliders it overlaps at the start are passed.</summary>
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            Vector3 r = Vector3.one * Math.Abs(radius);
            Bounds box = Bounds.FromMinMax(Vector3.Min(point1, point2) - r, Vector3.Max(point1, point2) + r);
            return Cast(box.center, direction, maxDistance, box.extents, out hitInfo);
        }

        /// <summary>Every enabled collider whose box comes within radius of position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in s_Colliders)
                if (Live(c) && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) list.Add(c);
            return list.ToArray();
        }
    }
}
