// Stand-in for the Unity engine (not the real engine): physics and navigation as bookkeeping.
// Colliders are axis-aligned boxes (rotation is ignored); ray and sphere casts test them with layer
// masks; character controllers and rigidbodies stop on the colliders below them; trigger colliders
// send OnTriggerEnter; a nav agent walks a straight path to its destination at its speed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every query scans all scene objects. Physics.Step moves rigidbodies, then checks each live
    /// trigger against the other live colliders and keeps the touching pairs, so OnTriggerEnter
    /// fires only when a pair starts to overlap.
    /// </summary>
    public struct Ray
    {
        public Vector3 origin;
        Vector3 m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + m_Direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        /// <summary>
        /// Unity returns the attached Rigidbody's Transform when there is one; this always uses the
        /// collider's.
        /// </summary>
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        [SerializeField] public Vector3 center;
        internal virtual Vector3 Extents { get { return Vector3.one * 0.5f; } }

        internal void WorldBox(float grow, out Vector3 min, out Vector3 max)
        {
            var c = transform.TransformPoint(center);
            var e = Vector3.Scale(Extents, transform.lossyScale) + Vector3.one * grow;
            e = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
            min = c - e;
            max = c + e;
        }
        internal bool Live { get { return enabled && gameObject.activeInHierarchy && gameObject.InScene; } }

        /// <summary>Stands the collider on the first solid collider below it; false when there is none.</summary>
        internal bool SnapToGround()
        {
            WorldBox(0, out var min, out var max);
            if (!Physics.Cast(new Ray(new Vector3((min.x + max.x) / 2, max.y, (min.z + max.z) / 2), Vector3.down), 0, out var hit, max.y - min.y + 0.01f, ~0, this, true)) return false;
            transform.position += Vector3.up * (hit.point.y - min.y);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Extents { get { return size * 0.5f; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 Extents { get { return Vector3.one * radius; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 Extents { get { return new Vector3(radius, Math.Max(height * 0.5f, radius), radius); } }
    }

    public class CharacterController : CapsuleCollider
    {
        public bool isGrounded { get; private set; }

        /// <summary>Moves by motion and stands on the first solid collider below.</summary>
        public void Move(Vector3 motion)
        {
            // Unity's CharacterController.Move sweeps the capsule, stops at obstacles and returns
            // CollisionFlags; this passes through everything and returns nothing, and only the
            // downward snap collides.
            transform.position += motion;
            isGrounded = motion.y <= 0 && SnapToGround();
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        bool m_Grounded;

        /// <summary>
        /// Velocity changes at once here, while Unity accumulates the force and applies it at the
        /// next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
            m_Grounded = false;
        }

        public bool IsSleeping() { return m_Grounded && velocity.sqrMagnitude < 0.0025f; }

        internal void Step(float dt)
        {
            if (isKinematic || !gameObject.activeInHierarchy) return;
            if (useGravity && !m_Grounded) velocity += Physics.gravity * dt;
            var col = GetComponent<Collider>();
            transform.position += velocity * dt;
            if (col == null || velocity.y > 0) return;
            if (col.SnapToGround())
            {
                velocity = new Vector3(velocity.x * 0.8f, 0, velocity.z * 0.8f);
                m_Grounded = true;
            }
        }
    }

    public static partial class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            return Cast(ray, 0, out hit, maxDistance, layerMask, null, false);
        }
        /// <summary>
        /// Unity's default mask here is DefaultRaycastLayers, which skips the Ignore Raycast layer;
        /// this overload tests every layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, ~0); }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask)
        {
            return Cast(ray, radius, out hit, maxDistance, layerMask, null, false);
        }

        /// <summary>The nearest collider whose box, grown by radius, the ray enters within maxDistance.</summary>
        internal static bool Cast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask, Collider self, bool solidOnly)
        {
            hit = default(RaycastHit);
            float best = float.MaxValue;
            foreach (var g in EngineLoop.AllObjects())
            {
                if (!g.InScene || !g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
                foreach (var c in g.GetComponents<Collider>())
                {
                    if (c == self || !c.Live || (solidOnly && (c.isTrigger || (self != null && GetIgnoreLayerCollision(self.gameObject.layer, g.layer))))) continue;
                    if (self != null && c.transform.root == self.transform.root) continue;
                    c.WorldBox(radius, out var min, out var max);
                    if (Enter(ray, min, max, out float d) && d <= maxDistance && d < best)
                    {
                        best = d;
                        hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                    }
                }
            }
            return hit.collider != null;
        }

        static bool Enter(Ray r, Vector3 min, Vector3 max, out float t)
        {
            // t0 starts at 0, so a ray whose origin is inside a box hits it at distance 0; Unity's
            // Raycast and SphereCast do not report colliders the cast starts inside.
            float t0 = 0, t1 = float.MaxValue;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i];
                if (Math.Abs(d) < 1e-8f) { if (o < min[i] || o > max[i]) return false; continue; }
                float a = (min[i] - o) / d, b = (max[i] - o) / d;
                if (a > b) { var x = a; a = b; b = x; }
                t0 = Math.Max(t0, a);
                t1 = Math.Min(t1, b);
                if (t0 > t1) return false;
            }
            t = t0;
            return true;
        }

        /// <summary>One fixed step: rigidbodies move, then trigger colliders that start to overlap send OnTriggerEnter.</summary>
        internal static void Step(float dt)
        {
            var cols = new List<Collider>();
            foreach (var g in EngineLoop.AllObjects())
            {
                if (!g.InScene || !g.activeInHierarchy) continue;
                foreach (var rb in g.GetComponents<Rigidbody>()) rb.Step(dt);
                foreach (var c in g.GetComponents<Collider>()) if (c.Live) cols.Add(c);
            }
            var boxes = new (Vector3 min, Vector3 max)[cols.Count];
            for (int i = 0; i < cols.Count; i++) cols[i].WorldBox(0, out boxes[i].min, out boxes[i].max);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = 0; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Unity sends trigger messages only when one of the pair has a Rigidbody or
                    // CharacterController; here any two qualifying live colliders do, and
                    // OnTriggerStay and OnTriggerExit are never sent.
                    if (i == j || !a.isTrigger || a.transform.root == b.transform.root || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    Vector3 amin = boxes[i].min, amax = boxes[i].max, bmin = boxes[j].min, bmax = boxes[j].max;
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
                    now.Add((a, b));
                    if (!s_Touching.Contains((a, b)))
                    {
                        EngineLoop.SendMessage(a.gameObject, "OnTriggerEnter", b);
                        EngineLoop.SendMessage(b.gameObject, "OnTriggerEnter", a);
                    }
                }
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material sharedMaterial;
        Material m_Material;
        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get { return m_Material ?? (m_Material = sharedMaterial == null ? new Material(Shader.Find("Standard")) : new Material(sharedMaterial)); }
            set { m_Material = value; }
        }
    }

    public class SkinnedMeshRenderer : Renderer { }
}

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public bool isStopped;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        Vector3 m_Destination;
        bool m_HasPath;

        public bool pathPending { get { return false; } }
        public Vector3 destination { get { return m_Destination; } set { m_Destination = value; m_HasPath = true; } }
        public float remainingDistance { get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0; } }
        public void ResetPath() { m_HasPath = false; }
        public void Move(Vector3 offset) { transform.position += offset; }

        /// <summary>A straight path: the two end corners.</summary>
        public bool CalculatePath(Vector3 target, NavMeshPath path)
        {
            if (!isActiveAndEnabled) return false;
            path.corners = new[] { transform.position, target };
            return true;
        }

        internal override void OnSetEnabled(bool on) { if (!on) ResetPath(); }

        internal static void UpdateAll(float dt)
        {
            foreach (var g in EngineLoop.AllObjects())
                if (g.InScene && g.activeInHierarchy)
                    foreach (var a in g.GetComponents<NavMeshAgent>())
                    {
                        if (!a.enabled || !a.m_HasPath || a.isStopped) continue;
                        // Moves at full speed without turning; acceleration, angularSpeed,
                        // stoppingDistance and obstacleAvoidanceType are ignored, unlike Unity.
                        a.transform.position = Vector3.MoveTowards(a.transform.position, a.m_Destination, a.speed * dt);
                    }
        }
    }
}
