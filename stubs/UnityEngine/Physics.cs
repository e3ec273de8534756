// Stand-in for Unity's physics: Rigidbody, the Box/Sphere/Capsule/Mesh colliders, CharacterController,
// Collision, ContactPoint, RaycastHit, the Physics queries and the fixed-step simulation, LayerMask,
// ForceMode, CollisionFlags, Joint and HingeJoint.
// Shapes: a sphere or capsule is a point or segment "core" with a radius; a box is an oriented box;
// a MeshCollider is a box of its `size`; a CharacterController is an upright capsule. Casts are exact
// for spheres and capsules; a sphere cast against a box uses the box grown by the cast radius on each
// side (square corners). A moving shape is swept as three spheres along its core (ends and middle).
// The layer names and the pairs of layers that never collide stand in for the project's settings.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Physics-style behaviour for the game code, built on one shape per collider. Each collider
    /// type supplies its Shape through the virtual GetShape, and every query walks the enabled
    /// colliders, filters them by layer mask and runs Cast against each shape. Simulate is one
    /// fixed step. It first moves the non-kinematic bodies, sweeping their colliders with
    /// SweepDistance. It then gathers every touching pair into a dictionary whose keys match a pair
    /// of colliders in either order. Comparing that set with the one kept in s_Touching from the
    /// previous step yields the Exit and Enter messages, sent through SendMessage.
    /// CharacterController.Move uses the same sweep against the list built by Blockers, and so does
    /// not wait for Simulate.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct LayerMask
    {
        // The project's layer table: every name src/ asks for, at the numbers its constants use.
        private static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Projectile", "PlayerGaze", "Player", "PlayerBlocker", null, null, "PauseMenu", null,
            null, null, null, null, null, null, null, null,
            null, null, null, "Triggerable", "EnemyMelee", null, null, "Enemy"
        };

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { LayerMask m = new LayerMask(); m.m_Mask = mask; return m; }

        public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(s_Names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public struct ContactPoint
    {
        internal Vector3 m_Point, m_Normal;
        internal Collider m_Other;

        public Vector3 point { get { return m_Point; } }
        /// <summary>The other collider's surface normal, pointing toward this collider.</summary>
        public Vector3 normal { get { return m_Normal; } }
        public Collider otherCollider { get { return m_Other; } }
    }

    public class Collision
    {
        internal Collider m_Collider;
        internal Rigidbody m_Rigidbody;
        internal ContactPoint[] m_Contacts = new ContactPoint[0];

        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Rigidbody; } }
        /// <summary>The other body's object, or the other collider's when it has no body.</summary>
        public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>A kinematic body ignores forces, as in Unity.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Unlike Unity, which collects forces and applies them in the next physics step, this
            // stub changes velocity at once, so velocity read right after the call already
            // includes the force. For example, Force (0, 10, 0) on a 2 kg body with fixedDeltaTime
            // 0.02 adds 10 × 0.02 / 2 = 0.1 to velocity.y immediately.
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
    }

    /// <summary>
    /// Holds its body still (no hinge swing is modelled) until the force needed to hold it in one
    /// step exceeds breakForce; then the joint breaks and is destroyed.
    /// </summary>
    public class Joint : Component
    {
        public float breakForce = float.PositiveInfinity;
        internal bool m_Broken;
    }

    public class HingeJoint : Joint { }

    public class Collider : Component
    {
        internal bool m_Enabled = true;
        internal bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { return Physics.GetShape(this).Bounds(); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float t;
            Vector3 n;
            if (!m_Enabled || !Physics.Cast(Physics.GetShape(this), ray.origin, ray.direction, 0f, maxDistance, out t, out n)) return false;
            hitInfo = Physics.MakeHit(this, ray.origin, ray.direction, 0f, t, n);
            return true;
        }

        internal virtual Physics.Shape GetShape() { return Physics.Shape.Box(transform, Vector3.zero, Vector3.one); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Physics.Shape GetShape() { return Physics.Shape.Box(transform, center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Physics.Shape GetShape() { return Physics.Shape.Capsule(transform, center, radius, 0f, 1); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>0, 1, 2: the capsule lies along local X, Y or Z.</summary>
        public int direction = 1;
        internal override Physics.Shape GetShape() { return Physics.Shape.Capsule(transform, center, radius, height, direction); }
    }

    /// <summary>Host-facing: `size` is the mesh's bounds (centred on the transform), used as a box.</summary>
    public class MeshCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Physics.Shape GetShape() { return Physics.Shape.Box(transform, Vector3.zero, size); }
    }

    /// <summary>
    /// An upright capsule. Move sweeps it against non-trigger colliders outside its own hierarchy
    /// (layers permitting), stops at a contact and slides along it, up to three times per call.
    /// </summary>
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        private const float k_SkinWidth = 0.08f;

        private Vector3 m_Velocity;
        private bool m_Grounded;

        public bool isGrounded { get { return m_Grounded; } }
        public Vector3 velocity { get { return m_Velocity; } }

        /// <summary>
        /// The capsule axis is turned by the transform's rotation here, so a tilted object tilts
        /// the controller. Unity's CharacterController capsule stays vertical whatever the object's
        /// rotation.
        /// </summary>
        internal override Physics.Shape GetShape() { return Physics.Shape.Capsule(transform, center, radius, height, 1); }

        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            CollisionFlags flags = CollisionFlags.None;
            List<Collider> others = Physics.Blockers(this);
            Vector3 remaining = motion;
            // Unlike Unity's Move, this loop does not climb steps up to a step offset and applies
            // no slope limit. It also sends no OnControllerColliderHit message for the contacts it
            // meets; it only stops and slides along each surface it hits.
            for (int i = 0; i < 3 && remaining.sqrMagnitude > 1e-10f; i++)
            {
                float dist = remaining.magnitude;
                Vector3 dir = remaining / dist;
                Vector3 n;
                Collider hit;
                float t = Physics.SweepDistance(GetShape(), dir, dist, others, out n, out hit);
                float travel = Mathf.Max(0f, t - 0.001f);
                transform.position += dir * travel;
                if (hit == null) break;
                flags |= n.y > 0.7f ? CollisionFlags.Below : n.y < -0.7f ? CollisionFlags.Above : CollisionFlags.Sides;
                remaining -= dir * travel;
                remaining -= n * Vector3.Dot(remaining, n);
            }

            // Grounded after a hit below, or with a blocker's surface under the lower sphere within
            // the skin width.
            Physics.Shape s = GetShape();
            Vector3 foot = s.a.y < s.b.y ? s.a : s.b;
            m_Grounded = (flags & CollisionFlags.Below) != 0;
            foreach (Collider o in others)
            {
                Physics.Shape g = Physics.GetShape(o);
                if (!m_Grounded && g.Distance(foot) <= s.r + k_SkinWidth && g.ClosestSurfacePoint(foot, Vector3.up).y < foot.y) m_Grounded = true;
            }
            m_Velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            return flags;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>Distance within which two shapes count as touching (Unity's default contact offset).</summary>
        private const float k_ContactOffset = 0.01f;
        private const float k_Skin = 0.001f;

        #region Layers

        // The project's collision matrix: every pair collides except these. PlayerGaze holds
        // query-only volumes; arrows (Projectile) pass the player and the player's blockers.
        private static readonly int[] s_LayerMasks = BuildLayerMasks();

        private static int[] BuildLayerMasks()
        {
            int[] masks = new int[32];
            for (int i = 0; i < 32; i++) masks[i] = ~0;
            string[,] ignored = { { "PlayerGaze", null }, { "Projectile", "Player" }, { "Projectile", "PlayerBlocker" } };
            for (int i = 0; i < ignored.GetLength(0); i++)
            {
                int a = LayerMask.NameToLayer(ignored[i, 0]);
                for (int b = 0; b < 32; b++)
                {
                    if (ignored[i, 1] != null && b != LayerMask.NameToLayer(ignored[i, 1])) continue;
                    masks[a] &= ~(1 << b);
                    masks[b] &= ~(1 << a);
                }
            }
            return masks;
        }

        internal static bool LayersCollide(int a, int b) { return (s_LayerMasks[a & 31] & (1 << (b & 31))) != 0; }

        #endregion

        #region Queries (they see triggers, and bodies whose detectCollisions is off, as Unity's do)

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
        }

        /// <summary>Colliders that start inside the sphere are not reported, as in Unity.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in LiveColliders())
            {
                float t;
                Vector3 n;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !Cast(GetShape(c), origin, dir, radius, best, out t, out n)) continue;
                best = t;
                found = true;
                hitInfo = MakeHit(c, origin, dir, radius, t, n);
            }
            return found;
        }

        /// <summary>
        /// Every collider along the cast, nearest first; those overlapping the sphere at the start
        /// come with distance 0, point zero and the normal against the cast, as in Unity.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits.ToArray();
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Shape s = GetShape(c);
                float t;
                Vector3 n;
                if (s.Distance(origin) <= radius)
                {
                    RaycastHit h = new RaycastHit();
                    h.m_Collider = c;
                    h.m_Normal = -dir;
                    hits.Add(h);
                }
                else if (Cast(s, origin, dir, radius, maxDistance, out t, out n))
                {
                    hits.Add(MakeHit(c, origin, dir, radius, t, n));
                }
            }
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in LiveColliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && GetShape(c).Distance(position) <= radius) list.Add(c);
            return list.ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
        {
            Collider[] all = OverlapSphere(position, radius, layerMask);
            int count = Math.Min(all.Length, results.Length);
            Array.Copy(all, results, count);
            return count;
        }

        internal static RaycastHit MakeHit(Collider c, Vector3 origin, Vector3 dir, float radius, float t, Vector3 normal)
        {
            RaycastHit h = new RaycastHit();
            h.m_Collider = c;
            h.m_Distance = t;
            h.m_Normal = normal;
            h.m_Point = origin + dir * t - normal * radius;
            return h;
        }

        #endregion

        #region Simulation

        private sealed class PairComparer : IEqualityComparer<KeyValuePair<Collider, Collider>>
        {
            public bool Equals(KeyValuePair<Collider, Collider> x, KeyValuePair<Collider, Collider> y)
            {
                return (ReferenceEquals(x.Key, y.Key) && ReferenceEquals(x.Value, y.Value)) || (ReferenceEquals(x.Key, y.Value) && ReferenceEquals(x.Value, y.Key));
            }
            public int GetHashCode(KeyValuePair<Collider, Collider> p) { return RuntimeHelpers.GetHashCode(p.Key) ^ RuntimeHelpers.GetHashCode(p.Value); }
        }

        private struct Contact
        {
            public bool trigger;
            public Vector3 point;   // on the Value collider's surface
            public Vector3 normal;  // from the Value collider toward the Key collider
        }

        private static Dictionary<KeyValuePair<Collider, Collider>, Contact> s_Touching = new Dictionary<KeyValuePair<Collider, Collider>, Contact>(new PairComparer());

        /// <summary>
        /// One fixed step: moves the non-kinematic bodies (gravity, velocity, joints), sweeping each
        /// move against the other colliders so a fast body stops at the first non-trigger contact
        /// (velocity zero) and notes the triggers it passed; then finds the touching pairs and sends
        /// OnTriggerEnter/Exit (a trigger on either side, a body or controller on either side) and
        /// OnCollisionEnter/Exit (no trigger, a non-kinematic body on either side) to both colliders'
        /// objects and to their bodies' objects. A pair that ends because a collider was disabled,
        /// deactivated or destroyed, or its body stopped detecting collisions, gets no Exit (Unity 5).
        /// </summary>
        internal static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider> colliders = LiveColliders();
            Dictionary<KeyValuePair<Collider, Collider>, Contact> touching = new Dictionary<KeyValuePair<Collider, Collider>, Contact>(new PairComparer());

            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                Joint joint = rb.GetComponent<Joint>();
                if (joint != null && !joint.m_Broken)
                {
                    if (rb.mass * rb.velocity.magnitude / dt <= joint.breakForce)
                    {
                        rb.velocity = Vector3.zero;
                        continue;
                    }
                    joint.m_Broken = true;
                    Object.Destroy(joint);
                }

                Vector3 move = rb.velocity * dt;
                float dist = move.magnitude;
                if (dist < 1e-9f) continue;
                if (!rb.detectCollisions)
                {
                    rb.transform.position += move;
                    continue;
                }

                Vector3 dir = move / dist;
                float best = dist;
                Collider own = null, hit = null;
                Vector3 normal = Vector3.zero;
                List<KeyValuePair<KeyValuePair<Collider, Collider>, float>> passed = new List<KeyValuePair<KeyValuePair<Collider, Collider>, float>>();
                List<Collider> mine = new List<Collider>();
                foreach (Collider c in colliders)
                    if (ReferenceEquals(c.attachedRigidbody, rb)) mine.Add(c);
                foreach (Collider c in mine)
                {
                    Shape s = GetShape(c);
                    foreach (Collider o in colliders)
                    {
                        if (mine.Contains(o) || !LayersCollide(c.gameObject.layer, o.gameObject.layer) || !Detects(o)) continue;
                        Vector3 n;
                        float t = SweepDistance(s, dir, dist, o, out n);
                        if (t >= dist) continue;
                        if (c.m_IsTrigger || o.m_IsTrigger) passed.Add(new KeyValuePair<KeyValuePair<Collider, Collider>, float>(new KeyValuePair<Collider, Collider>(c, o), t));
                        else if (t < best) { best = t; own = c; hit = o; normal = n; }
                    }
                }

                rb.transform.position += dir * Mathf.Max(0f, best - k_Skin);
                foreach (KeyValuePair<KeyValuePair<Collider, Collider>, float> p in passed)
                    if (p.Value <= best) touching[p.Key] = new Contact { trigger = true };
                if (hit != null)
                {
                    // The whole velocity is cleared on contact, so a body that lands at an angle
                    // keeps no motion along the surface, and it never bounces or turns. Unity
                    // instead resolves the contact with friction and bounciness, so the body can
                    // keep moving along the surface.
                    rb.velocity = Vector3.zero;
                    Shape hs = GetShape(hit);
                    Vector3 q = GetShape(own).Center();
                    touching[new KeyValuePair<Collider, Collider>(own, hit)] = new Contact { point = hs.ClosestSurfacePoint(q, normal), normal = normal };
                }
            }

            // Touching pairs after the moves.
            Shape[] shapes = new Shape[colliders.Count];
            Rigidbody[] bodies = new Rigidbody[colliders.Count];
            bool[] moving = new bool[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                shapes[i] = GetShape(colliders[i]);
                bodies[i] = colliders[i].attachedRigidbody;
                moving[i] = bodies[i] != null || colliders[i] is CharacterController;
            }
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((!moving[i] && !moving[j]) || (ra != null && ReferenceEquals(ra, rb))) continue;
                    if ((ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions) || !LayersCollide(a.gameObject.layer, b.gameObject.layer)) continue;
                    bool trigger = a.m_IsTrigger || b.m_IsTrigger;
                    if (!trigger && !((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))) continue;
                    KeyValuePair<Collider, Collider> key = new KeyValuePair<Collider, Collider>(a, b);
                    if (touching.ContainsKey(key)) continue;
                    Contact contact;
                    if (Touch(shapes[i], shapes[j], out contact.point, out contact.normal))
                    {
                        contact.trigger = trigger;
                        touching[key] = contact;
                    }
                }
            }

            List<KeyValuePair<KeyValuePair<Collider, Collider>, Contact>> exits = new List<KeyValuePair<KeyValuePair<Collider, Collider>, Contact>>();
            foreach (KeyValuePair<KeyValuePair<Collider, Collider>, Contact> p in s_Touching)
                if (!touching.ContainsKey(p.Key) && Alive(p.Key.Key) && Alive(p.Key.Value)) exits.Add(p);
            List<KeyValuePair<KeyValuePair<Collider, Collider>, Contact>> enters = new List<KeyValuePair<KeyValuePair<Collider, Collider>, Contact>>();
            foreach (KeyValuePair<KeyValuePair<Collider, Collider>, Contact> p in touching)
                if (!s_Touching.ContainsKey(p.Key)) enters.Add(p);
            s_Touching = touching;

            // Only Enter and Exit are sent. Unlike Unity, no OnTriggerStay or OnCollisionStay
            // message goes out for pairs that stay in contact from one step to the next.
            foreach (KeyValuePair<KeyValuePair<Collider, Collider>, Contact> p in exits) Dispatch(p.Key.Key, p.Key.Value, p.Value, "Exit");
            foreach (KeyValuePair<KeyValuePair<Collider, Collider>, Contact> p in enters) Dispatch(p.Key.Key, p.Key.Value, p.Value, "Enter");
        }

        private static void Dispatch(Collider a, Collider b, Contact c, string phase)
        {
            if (c.trigger)
            {
                Send(a, "OnTrigger" + phase, b);
                Send(b, "OnTrigger" + phase, a);
                return;
            }
            bool enter = phase == "Enter";
            Send(a, "OnCollision" + phase, MakeCollision(b, c.point, c.normal, enter));
            Send(b, "OnCollision" + phase, MakeCollision(a, c.point, -c.normal, enter));
        }

        private static Collision MakeCollision(Collider other, Vector3 point, Vector3 normal, bool withContact)
        {
            Collision col = new Collision();
            col.m_Collider = other;
            col.m_Rigidbody = other.attachedRigidbody;
            if (withContact)
                col.m_Contacts = new[] { new ContactPoint { m_Point = point, m_Normal = normal, m_Other = other } };
            return col;
        }

        private static void Send(Collider target, string message, object arg)
        {
            if (target == null || !target.gameObject.activeInHierarchy) return;
            Rigidbody rb = target.attachedRigidbody;
            target.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != target.gameObject && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        private static bool Alive(Collider c) { return c != null && !c.m_Destroyed && c.m_Enabled && c.gameObject.activeInHierarchy && Detects(c); }

        private static bool Detects(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            return rb == null || rb.detectCollisions;
        }

        private static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.m_Enabled) list.Add(c);
            return list;
        }

        /// <summary>Non-trigger colliders that can stop a CharacterController: not in its own hierarchy.</summary>
        internal static List<Collider> Blockers(CharacterController cc)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if (c.m_IsTrigger || !Detects(c) || !LayersCollide(cc.gameObject.layer, c.gameObject.layer)) continue;
                bool own = false;
                for (Transform t = c.transform; t != null && !own; t = t.parent) own = t == cc.transform;
                if (!own) list.Add(c);
            }
            return list;
        }

        #endregion

        #region Shapes

        internal static Shape GetShape(Collider c) { return c.GetShape(); }

        internal struct Shape
        {
            public bool isBox;
            public Vector3 a, b;          // sphere/capsule core (a == b for a sphere)
            public float r;
            public Vector3 c, h;          // box centre and half extents
            public Quaternion q, qi;      // box rotation and its inverse

            public static Shape Box(Transform t, Vector3 center, Vector3 size)
            {
                Vector3 s = t.lossyScale;
                Shape sh = new Shape();
                sh.isBox = true;
                sh.c = t.TransformPoint(center);
                sh.h = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
                sh.q = t.rotation;
                sh.qi = Quaternion.Inverse(sh.q);
                return sh;
            }

            public static Shape Capsule(Transform t, Vector3 center, float radius, float height, int direction)
            {
                Vector3 s = t.lossyScale;
                float[] scale = { Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z) };
                Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
                float radial = 0f;
                for (int i = 0; i < 3; i++) if (i != direction) radial = Mathf.Max(radial, scale[i]);
                Shape sh = new Shape();
                sh.r = radius * (height <= 0f ? Mathf.Max(radial, scale[direction]) : radial);
                float half = Mathf.Max(0f, height * scale[direction] * 0.5f - sh.r);
                Vector3 c = t.TransformPoint(center);
                Vector3 w = t.rotation * axis;
                sh.a = c - w * half;
                sh.b = c + w * half;
                return sh;
            }

            public Vector3 Center() { return isBox ? c : (a + b) * 0.5f; }
            public float BoundingRadius() { return isBox ? h.magnitude : (b - a).magnitude * 0.5f + r; }

            public Bounds Bounds()
            {
                if (!isBox)
                {
                    Bounds bb = new Bounds(a, Vector3.one * (2f * r));
                    bb.Encapsulate(new Bounds(b, Vector3.one * (2f * r)));
                    return bb;
                }
                Vector3 x = q * Vector3.right, y = q * Vector3.up, z = q * Vector3.forward;
                Vector3 e = new Vector3(
                    Mathf.Abs(x.x) * h.x + Mathf.Abs(y.x) * h.y + Mathf.Abs(z.x) * h.z,
                    Mathf.Abs(x.y) * h.x + Mathf.Abs(y.y) * h.y + Mathf.Abs(z.y) * h.z,
                    Mathf.Abs(x.z) * h.x + Mathf.Abs(y.z) * h.y + Mathf.Abs(z.z) * h.z);
                return new Bounds(c, e * 2f);
            }

            public Vector3 ClosestOnCore(Vector3 p)
            {
                if (!isBox) return ClosestOnSegment(p, a, b);
                Vector3 l = qi * (p - c);
                l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
                return c + q * l;
            }

            /// <summary>Distance from p to the surface; zero or less inside.</summary>
            public float Distance(Vector3 p) { return (p - ClosestOnCore(p)).magnitude - r; }

            /// <summary>The surface point nearest p, or along -normal from p when p is inside.</summary>
            public Vector3 ClosestSurfacePoint(Vector3 p, Vector3 normal)
            {
                Vector3 k = ClosestOnCore(p);
                Vector3 d = p - k;
                return k + (d.sqrMagnitude > 1e-12f ? d.normalized : normal) * r;
            }

            /// <summary>The segment swept for a moving shape: a box uses its longest axis and its smallest half extent.</summary>
            public void Spine(out Vector3 p0, out Vector3 p1, out float radius)
            {
                if (!isBox) { p0 = a; p1 = b; radius = r; return; }
                float[] e = { h.x, h.y, h.z };
                Vector3[] axes = { q * Vector3.right, q * Vector3.up, q * Vector3.forward };
                int k = e[0] >= e[1] && e[0] >= e[2] ? 0 : e[1] >= e[2] ? 1 : 2;
                radius = Mathf.Min(e[(k + 1) % 3], e[(k + 2) % 3]);
                p0 = c - axes[k] * (e[k] - radius);
                p1 = c + axes[k] * (e[k] - radius);
            }
        }

        private static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        /// <summary>
        /// Whether two shapes touch (within the contact offset); point is on t's surface and normal
        /// points from t toward s.
        /// </summary>
        private static bool Touch(Shape s, Shape t, out Vector3 point, out Vector3 normal)
        {
            point = Vector3.zero;
            normal = Vector3.up;
            if ((s.Center() - t.Center()).magnitude > s.BoundingRadius() + t.BoundingRadius() + k_ContactOffset) return false;
            if (s.isBox && t.isBox)
            {
                if (!BoxesOverlap(s, t)) return false;
                point = t.ClosestOnCore(s.c);
                normal = (s.c - t.c).normalized;
                return true;
            }
            bool swapped = s.isBox;
            if (swapped) { Shape x = s; s = t; t = x; }
            // s is a sphere/capsule: the distance from a point of its core to t is convex along the core.
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40 && (s.b - s.a).sqrMagnitude > 1e-12f; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (t.Distance(Vector3.Lerp(s.a, s.b, m1)) < t.Distance(Vector3.Lerp(s.a, s.b, m2))) hi = m2; else lo = m1;
            }
            Vector3 p = Vector3.Lerp(s.a, s.b, (lo + hi) * 0.5f);
            if (t.Distance(p) - s.r > k_ContactOffset) return false;
            Vector3 k = t.ClosestOnCore(p);
            Vector3 n = p - k;
            n = n.sqrMagnitude > 1e-12f ? n.normalized : (s.Center() - t.Center()).normalized;
            point = k + n * t.r;
            normal = n;
            if (swapped)
            {
                point = p - n * s.r;
                normal = -n;
            }
            return true;
        }

        private static bool BoxesOverlap(Shape s, Shape t)
        {
            Vector3[] A = { s.q * Vector3.right, s.q * Vector3.up, s.q * Vector3.forward };
            Vector3[] B = { t.q * Vector3.right, t.q * Vector3.up, t.q * Vector3.forward };
            List<Vector3> axes = new List<Vector3>(A);
            axes.AddRange(B);
            foreach (Vector3 x in A)
                foreach (Vector3 y in B)
                {
                    Vector3 c = Vector3.Cross(x, y);
                    if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized);
                }
            Vector3 d = t.c - s.c;
            foreach (Vector3 l in axes)
            {
                float rs = s.h.x * Mathf.Abs(Vector3.Dot(l, A[0])) + s.h.y * Mathf.Abs(Vector3.Dot(l, A[1])) + s.h.z * Mathf.Abs(Vector3.Dot(l, A[2]));
                float rt = t.h.x * Mathf.Abs(Vector3.Dot(l, B[0])) + t.h.y * Mathf.Abs(Vector3.Dot(l, B[1])) + t.h.z * Mathf.Abs(Vector3.Dot(l, B[2]));
                if (Mathf.Abs(Vector3.Dot(l, d)) > rs + rt + k_ContactOffset) return false;
            }
            return true;
        }

        /// <summary>
        /// Casts a sphere of radius R from o along the unit direction d; false if o starts inside or
        /// nothing is hit within maxDistance. normal is the surface normal at the hit.
        /// </summary>
        internal static bool Cast(Shape s, Vector3 o, Vector3 d, float R, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            d = d.normalized;
            if (s.isBox)
            {
                Vector3 lo = s.qi * (o - s.c), ld = s.qi * d;
                float[] po = { lo.x, lo.y, lo.z }, pd = { ld.x, ld.y, ld.z }, he = { s.h.x + R, s.h.y + R, s.h.z + R };
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = -1;
                float sign = 0f;
                for (int i = 0; i < 3; i++)
                {
                    if (Mathf.Abs(pd[i]) < 1e-9f)
                    {
                        if (Mathf.Abs(po[i]) > he[i]) return false;
                        continue;
                    }
                    float t1 = (-he[i] - po[i]) / pd[i], t2 = (he[i] - po[i]) / pd[i];
                    float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
                    if (near > tmin) { tmin = near; axis = i; sign = pd[i] > 0f ? -1f : 1f; }
                    tmax = Mathf.Min(tmax, far);
                }
                if (axis < 0 || tmin > tmax || tmin < 0f || tmin > maxDistance) return false;
                t = tmin;
                normal = s.q * (axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward) * sign;
                return true;
            }

            float rad = s.r + R;
            if ((o - ClosestOnSegment(o, s.a, s.b)).magnitude <= rad) return false;
            float best = float.PositiveInfinity;
            float ts;
            if (RaySphere(o, d, s.a, rad, out ts)) best = ts;
            if (RaySphere(o, d, s.b, rad, out ts) && ts < best) best = ts;
            Vector3 u = s.b - s.a;
            float len = u.magnitude;
            if (len > 1e-6f)
            {
                u /= len;
                Vector3 oc = o - s.a;
                Vector3 dp = d - u * Vector3.Dot(d, u), op = oc - u * Vector3.Dot(oc, u);
                float A = Vector3.Dot(dp, dp), B = Vector3.Dot(op, dp), C = Vector3.Dot(op, op) - rad * rad;
                float disc = B * B - A * C;
                if (A > 1e-12f && disc >= 0f)
                {
                    float tc = (-B - Mathf.Sqrt(disc)) / A;
                    float along = Vector3.Dot(oc + d * tc, u);
                    if (tc >= 0f && along >= 0f && along <= len && tc < best) best = tc;
                }
            }
            if (best > maxDistance) return false;
            t = best;
            Vector3 p = o + d * t;
            normal = (p - ClosestOnSegment(p, s.a, s.b)).normalized;
            return true;
        }

        private static bool RaySphere(Vector3 o, Vector3 d, Vector3 center, float rad, out float t)
        {
            Vector3 oc = o - center;
            float b = Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - rad * rad;
            float disc = b * b - c;
            t = disc < 0f ? -1f : -b - Mathf.Sqrt(disc);
            return t >= 0f;
        }

        /// <summary>How far the shape moves along dir (up to dist) before it touches the collider o.</summary>
        private static float SweepDistance(Shape s, Vector3 dir, float dist, Collider o, out Vector3 normal)
        {
            Vector3 p0, p1;
            float radius;
            s.Spine(out p0, out p1, out radius);
            Shape target = GetShape(o);
            float best = dist;
            normal = Vector3.zero;
            foreach (Vector3 p in new[] { p0, (p0 + p1) * 0.5f, p1 })
            {
                float t;
                Vector3 n;
                if (Cast(target, p, dir, radius, best, out t, out n) && t < best) { best = t; normal = n; }
            }
            return best;
        }

        internal static float SweepDistance(Shape s, Vector3 dir, float dist, List<Collider> others, out Vector3 normal, out Collider hit)
        {
            float best = dist;
            normal = Vector3.zero;
            hit = null;
            foreach (Collider o in others)
            {
                Vector3 n;
                float t = SweepDistance(s, dir, best, o, out n);
                if (t < best) { best = t; normal = n; hit = o; }
            }
            return best;
        }

        #endregion
    }
}
