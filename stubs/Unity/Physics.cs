// Stand-in for Unity's engine (3D physics), not the real engine.
// Written from Unity's public documentation and from how the project calls it. Plain but
// working: queries against sphere, box and capsule shapes (a MeshCollider counts as the box of its
// mesh bounds), rigid body integration, trigger and collision messages, and a simple push-out of
// non-kinematic bodies. No solver beyond that.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2,
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5,
    }

    /// <summary>What a ray or shape cast hit.</summary>
    public struct RaycastHit
    {
        /// <summary>
        /// Unity's RaycastHit also offers rigidbody, triangleIndex and texture coordinates. This
        /// stub has only point, normal, distance, collider and transform.
        /// </summary>
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;

        public Vector3 point { get => m_Point; set => m_Point = value; }
        public Vector3 normal { get => m_Normal; set => m_Normal = value; }
        public float distance { get => m_Distance; set => m_Distance = value; }
        public Collider collider => m_Collider;

        /// <summary>The hit rigidbody's transform, or the collider's when it has none.</summary>
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                var rb = m_Collider.attachedRigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }
    }

    /// <summary>What OnCollisionEnter/Stay/Exit receive: the other side of the contact.</summary>
    public class Collision
    {
        internal Collider m_Collider;
        /// <summary>
        /// Send fills this field, but the stub gives it no public getter, so collision.rigidbody
        /// cannot be read here as it can in Unity. Unity's Collision also offers contacts,
        /// relativeVelocity and gameObject, which this stub lacks.
        /// </summary>
        internal Rigidbody m_Rigidbody;

        public Collider collider => m_Collider;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static readonly Vector3 s_DefaultGravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity { get; set; } = s_DefaultGravity;

        /// <summary>Whether queries hit triggers when they pass QueryTriggerInteraction.UseGlobal.</summary>
        public static bool queriesHitTriggers { get; set; } = true;

        private static readonly List<Collider> s_Colliders = new List<Collider>();
        private static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();

        internal static void Register(Collider c) => s_Colliders.Add(c);
        internal static void Register(Rigidbody rb) => s_Bodies.Add(rb);

        /// <summary>Stand-in only: forgets every collider, body and contact; gravity back to default.</summary>
        internal static void ResetState()
        {
            s_Colliders.Clear();
            s_Bodies.Clear();
            s_Pairs.Clear();
            gravity = s_DefaultGravity;
            queriesHitTriggers = true;
        }

        /// <summary>Transforms are read live by the stand-in; nothing to sync.</summary>
        public static void SyncTransforms() { }

        // ---- collider snapshot ---------------------------------------------------------------

        private struct Entry
        {
            public Collider collider;
            public PhysicsShape shape;
            public Bounds bounds;
        }

        private static readonly List<Entry> s_Scratch = new List<Entry>();

        /// <summary>Live colliders passing the layer mask and trigger rule, with their world shapes.</summary>
        private static List<Entry> Gather(int layerMask, QueryTriggerInteraction qti)
        {
            bool hitTriggers = qti == QueryTriggerInteraction.Collide
                || (qti == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            s_Scratch.Clear();
            int write = 0;
            for (int i = 0; i < s_Colliders.Count; i++)
            {
                var c = s_Colliders[i];
                if (c.m_Destroyed) continue;
                s_Colliders[write++] = c;
                if (!c.IsLive) continue;
                if (c.isTrigger && !hitTriggers) continue;
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                var shape = c.GetWorldShape();
                s_Scratch.Add(new Entry { collider = c, shape = shape, bounds = shape.Bounds });
            }
            s_Colliders.RemoveRange(write, s_Colliders.Count - write);
            return s_Scratch;
        }

        private static bool PrepareRay(ref Vector3 direction, ref float maxDistance)
        {
            float len = direction.magnitude;
            if (len < 1e-12f || float.IsNaN(len) || maxDistance < 0f || float.IsNaN(maxDistance)) return false;
            direction /= len;
            return true;
        }

        private static readonly List<RaycastHit> s_Hits = new List<RaycastHit>();
        private static readonly Comparison<RaycastHit> s_ByDistance = (a, b) => a.distance.CompareTo(b.distance);

        /// <summary>All hits of a ray (radius 0) or sphere sweep, nearest first.</summary>
        private static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance,
            int layerMask, QueryTriggerInteraction qti, bool reportInitialOverlaps)
        {
            s_Hits.Clear();
            if (!PrepareRay(ref direction, ref maxDistance)) return s_Hits;
            var entries = Gather(layerMask, qti);
            Vector3 end = origin + direction * (float.IsInfinity(maxDistance) ? 1e7f : maxDistance);
            var sweep = new Bounds(origin, Vector3.zero);
            sweep.Encapsulate(end);
            sweep.Expand(radius * 2f + 1e-3f);
            foreach (var e in entries)
            {
                if (!e.bounds.Intersects(sweep)) continue;
                if (radius <= 0f)
                {
                    if (e.shape.Raycast(origin, direction, maxDistance, out float t, out Vector3 n))
                        s_Hits.Add(new RaycastHit { m_Point = origin + direction * t, m_Normal = n, m_Distance = t, m_Collider = e.collider });
                }
                else
                {
                    switch (e.shape.SphereCast(origin, radius, direction, maxDistance, out float t, out Vector3 p, out Vector3 n))
                    {
                        case PhysicsShape.CastResult.Hit:
                            s_Hits.Add(new RaycastHit { m_Point = p, m_Normal = n, m_Distance = t, m_Collider = e.collider });
                            break;
                        case PhysicsShape.CastResult.StartsInside when reportInitialOverlaps:
                            s_Hits.Add(new RaycastHit { m_Point = Vector3.zero, m_Normal = -direction, m_Distance = 0f, m_Collider = e.collider });
                            break;
                    }
                }
            }
            // Every cast result is sorted nearest first, so the NonAlloc calls keep the nearest
            // hits when results is too short. Unity's multi-hit queries return hits in no set
            // order, so code that treats results[0] as the nearest hit can pass here and fail in
            // Unity.
            s_Hits.Sort(s_ByDistance);
            return s_Hits;
        }

        private static int Fill(List<RaycastHit> hits, RaycastHit[] results)
        {
            if (results == null) return 0;
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        private static int Fill(List<Collider> found, Collider[] results)
        {
            if (results == null) return 0;
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        // ---- Raycast -----------------------------------------------------------------------

        /// <summary>
        /// True when the ray hits a collider; hitInfo is the nearest hit. A ray does not hit
        /// colliders its origin is inside of.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction, false);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        /// <summary>Hits of the ray written to results (nearest first); returns how many were written.</summary>
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction, false), results);

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);

        // ---- SphereCast ----------------------------------------------------------------------

        /// <summary>
        /// Sweeps a sphere along direction; hitInfo is the first collider it touches. Colliders the
        /// sphere overlaps at its start are not detected.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(origin, Math.Max(radius, 0f), direction, maxDistance, layerMask, queryTriggerInteraction, false);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        /// <summary>
        /// Hits of a sphere sweep written to results, nearest first. Colliders overlapping the sphere
        /// at its start are reported with distance 0, point zero and normal opposite to direction.
        /// </summary>
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Cast(origin, Math.Max(radius, 0f), direction, maxDistance, layerMask, queryTriggerInteraction, true), results);

        // ---- Overlap / Check -----------------------------------------------------------------

        private static readonly List<Collider> s_Found = new List<Collider>();

        private static List<Collider> Overlap(PhysicsShape query, int layerMask, QueryTriggerInteraction qti)
        {
            s_Found.Clear();
            var qb = query.Bounds;
            foreach (var e in Gather(layerMask, qti))
            {
                if (!e.bounds.Intersects(qb)) continue;
                if (PhysicsShape.Overlaps(query, e.shape)) s_Found.Add(e.collider);
            }
            return s_Found;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Overlap(PhysicsShape.Sphere(position, Math.Max(radius, 0f)), layerMask, queryTriggerInteraction), results);

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation,
            int mask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Overlap(PhysicsShape.Box(center, orientation, halfExtents), mask, queryTriggerInteraction), results);

        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Overlap(PhysicsShape.Capsule(point0, point1, Math.Max(radius, 0f)), layerMask, queryTriggerInteraction), results);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(PhysicsShape.Sphere(position, Math.Max(radius, 0f)), layerMask, queryTriggerInteraction).Count > 0;

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default,
            int layermask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(PhysicsShape.Box(center, orientation, halfExtents), layermask, queryTriggerInteraction).Count > 0;

        // ---- simulation ----------------------------------------------------------------------

        private sealed class Pair
        {
            public Collider a, b;
            public bool trigger;
            public int stamp;
        }

        private static readonly Dictionary<(int, int), Pair> s_Pairs = new Dictionary<(int, int), Pair>();
        private static readonly List<(Pair pair, string message)> s_Events = new List<(Pair, string)>();
        private static readonly List<(Collider collider, PhysicsShape shape, Bounds bounds, Rigidbody body)> s_Live
            = new List<(Collider, PhysicsShape, Bounds, Rigidbody)>();
        private static int s_Stamp;
        private const float ContactOffset = 0.01f;

        /// <summary>
        /// One physics step: moves the bodies (MovePosition/MoveRotation, forces, gravity, damping),
        /// pushes non-kinematic bodies out of the colliders they hit, then sends
        /// OnTriggerEnter/Stay/Exit and OnCollisionEnter/Stay/Exit to both sides.
        /// </summary>
        public static void Simulate(float step)
        {
            if (step <= 0f) return;
            Integrate(step);
            DetectContacts();
            Dispatch();
        }

        private static void Integrate(float dt)
        {
            int write = 0;
            for (int i = 0; i < s_Bodies.Count; i++)
            {
                var rb = s_Bodies[i];
                if (rb.m_Destroyed) continue;
                s_Bodies[write++] = rb;
            }
            s_Bodies.RemoveRange(write, s_Bodies.Count - write);
            var bodies = s_Bodies.ToArray();
            foreach (var rb in bodies)
            {
                if (rb.m_Destroyed || rb.gameObject == null || !rb.gameObject.activeInHierarchy) continue;
                rb.Step(dt);
            }
        }

        private static void DetectContacts()
        {
            s_Stamp++;
            s_Live.Clear();
            int write = 0;
            for (int i = 0; i < s_Colliders.Count; i++)
            {
                var c = s_Colliders[i];
                if (c.m_Destroyed) continue;
                s_Colliders[write++] = c;
                if (!c.IsLive) continue;
                var shape = c.GetWorldShape();
                s_Live.Add((c, shape, shape.Bounds, c.attachedRigidbody));
            }
            s_Colliders.RemoveRange(write, s_Colliders.Count - write);

            for (int i = 0; i < s_Live.Count; i++)
            {
                var (ca, _, _, ra) = s_Live[i];
                if (ra == null) continue;
                for (int j = 0; j < s_Live.Count; j++)
                {
                    if (j == i) continue;
                    var (cb, _, boundsB, rbB) = s_Live[j];
                    if (rbB != null && j < i) continue; // that pair was seen from j
                    if (ReferenceEquals(ra, rbB)) continue;
                    var entryA = s_Live[i];
                    bool trigger = ca.isTrigger || cb.isTrigger;
                    if (!trigger && ra.isKinematic && (rbB == null || rbB.isKinematic)) continue;
                    var reach = entryA.bounds;
                    if (!trigger) reach.Expand(ContactOffset * 2f);
                    if (!reach.Intersects(boundsB)) continue;

                    // Keep a contact pair in a fixed order so the key is stable.
                    Collider first = ca, second = cb;
                    if (ca.GetInstanceID() > cb.GetInstanceID()) { first = cb; second = ca; }
                    var key = (first.GetInstanceID(), second.GetInstanceID());

                    // Solid pairs keep touching within the contact offset, so a resting contact
                    // does not flicker between exit and enter.
                    PhysicsShape shapeA = entryA.shape, shapeB = s_Live[j].shape;
                    if (!trigger) shapeA = shapeA.Inflated(ContactOffset);
                    if (!PhysicsShape.Contact(shapeA, shapeB, out Vector3 normal, out float depth)) continue;
                    if (!trigger) depth -= ContactOffset;

                    if (!trigger)
                    {
                        // Push the moving body out along the contact normal (normal points from B to A).
                        bool aMoves = !ra.isKinematic;
                        bool bMoves = rbB != null && !rbB.isKinematic;
                        if (depth > 0f && (aMoves || bMoves))
                        {
                            // Two moving bodies give way in inverse proportion to their masses.
                            float shareA = aMoves && bMoves ? rbB.mass / Mathf.Max(ra.mass + rbB.mass, 1e-6f) : 1f;
                            if (aMoves) ra.PushOut(normal * (depth * shareA));
                            if (bMoves) rbB.PushOut(-normal * (depth * (aMoves ? 1f - shareA : 1f)));
                        }
                    }

                    if (s_Pairs.TryGetValue(key, out var pair) && pair.trigger == trigger)
                    {
                        pair.stamp = s_Stamp;
                        // Bodies never sleep in this stub, so a Stay message is sent on every step
                        // while a pair touches. Unity sends no collision stay for sleeping
                        // rigidbodies.
                        s_Events.Add((pair, trigger ? "OnTriggerStay" : "OnCollisionStay"));
                    }
                    else
                    {
                        pair = new Pair { a = first, b = second, trigger = trigger, stamp = s_Stamp };
                        s_Pairs[key] = pair;
                        s_Events.Add((pair, trigger ? "OnTriggerEnter" : "OnCollisionEnter"));
                    }
                }
            }

            List<(int, int)> gone = null;
            foreach (var kv in s_Pairs)
            {
                var pair = kv.Value;
                if (pair.stamp == s_Stamp) continue;
                (gone ??= new List<(int, int)>()).Add(kv.Key);
                // Unity sends no exit when a side was destroyed, disabled or deactivated.
                if (pair.a.IsLive && pair.b.IsLive)
                    s_Events.Add((pair, pair.trigger ? "OnTriggerExit" : "OnCollisionExit"));
            }
            if (gone != null) foreach (var k in gone) s_Pairs.Remove(k);
        }

        private static void Dispatch()
        {
            if (s_Events.Count == 0) return;
            var events = s_Events.ToArray();
            s_Events.Clear();
            foreach (var (pair, message) in events)
            {
                bool exit = message.EndsWith("Exit", StringComparison.Ordinal);
                if (!exit && !(pair.a.IsLive && pair.b.IsLive)) continue;
                Send(pair.a, pair.b, message, pair.trigger);
                Send(pair.b, pair.a, message, pair.trigger);
            }
        }

        /// <summary>Sends message to self's object and, when different, to its rigidbody's object.</summary>
        private static void Send(Collider self, Collider other, string message, bool trigger)
        {
            if (self == null || other == null) return;
            object arg = trigger ? (object)other : new Collision { m_Collider = other, m_Rigidbody = other.attachedRigidbody };
            var go = self.gameObject;
            var rb = self.attachedRigidbody;
            if (go != null) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != null && !ReferenceEquals(rb.gameObject, go))
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// A convex world shape: a segment with a radius (a sphere when the ends meet, else a capsule)
    /// or an oriented box.
    /// </summary>
    internal struct PhysicsShape
    {
        public bool isBox;
        public Vector3 a, b;          // segment ends (sphere: a == b)
        public float radius;
        public Vector3 center;        // box
        public Quaternion rotation;   // box
        public Vector3 halfExtents;   // box

        public static PhysicsShape Sphere(Vector3 c, float r) => new PhysicsShape { a = c, b = c, radius = r };

        public static PhysicsShape Capsule(Vector3 p0, Vector3 p1, float r) => new PhysicsShape { a = p0, b = p1, radius = r };

        /// <summary>The shape grown by margin on every side (a box by its half extents).</summary>
        public PhysicsShape Inflated(float margin)
        {
            var s = this;
            if (isBox) s.halfExtents += new Vector3(margin, margin, margin);
            else s.radius += margin;
            return s;
        }

        public static PhysicsShape Box(Vector3 c, Quaternion rot, Vector3 he)
        {
            if (rot.x == 0f && rot.y == 0f && rot.z == 0f && rot.w == 0f) rot = Quaternion.identity;
            return new PhysicsShape
            {
                isBox = true, center = c, rotation = Normalize(rot),
                halfExtents = new Vector3(Math.Abs(he.x), Math.Abs(he.y), Math.Abs(he.z)),
            };
        }

        private static Quaternion Normalize(Quaternion q)
        {
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m > 0f ? new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m) : Quaternion.identity;
        }

        public Bounds Bounds
        {
            get
            {
                if (!isBox)
                {
                    var bb = new Bounds(a, Vector3.zero);
                    bb.Encapsulate(b);
                    bb.Expand(radius * 2f);
                    return bb;
                }
                Vector3 ax = rotation * new Vector3(halfExtents.x, 0f, 0f);
                Vector3 ay = rotation * new Vector3(0f, halfExtents.y, 0f);
                Vector3 az = rotation * new Vector3(0f, 0f, halfExtents.z);
                var ext = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(center, ext * 2f);
            }
        }

        // ---- box helpers ----
        private Vector3 ToLocal(Vector3 p) => Quaternion.Inverse(rotation) * (p - center);
        private Vector3 ToWorld(Vector3 local) => center + rotation * local;
        private Vector3 LocalDir(Vector3 d) => Quaternion.Inverse(rotation) * d;

        private Vector3 ClampLocal(Vector3 l) => new Vector3(
            Mathf.Clamp(l.x, -halfExtents.x, halfExtents.x),
            Mathf.Clamp(l.y, -halfExtents.y, halfExtents.y),
            Mathf.Clamp(l.z, -halfExtents.z, halfExtents.z));

        /// <summary>Nearest point of the solid shape to p (p itself when inside).</summary>
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (isBox) return ToWorld(ClampLocal(ToLocal(p)));
            Vector3 s = ClosestOnSegment(a, b, p);
            Vector3 d = p - s;
            float len = d.magnitude;
            return len <= radius ? p : s + d * (radius / len);
        }

        /// <summary>Distance from p to the solid shape (0 inside).</summary>
        public float Distance(Vector3 p)
        {
            if (isBox) return (ToLocal(p) - ClampLocal(ToLocal(p))).magnitude;
            return Math.Max((p - ClosestOnSegment(a, b, p)).magnitude - radius, 0f);
        }

        /// <summary>Distance from the segment p0-p1 to the solid shape, and the segment parameter nearest to it.</summary>
        public float SegmentDistance(Vector3 p0, Vector3 p1, out float t)
        {
            if (!isBox)
            {
                SegmentSegment(p0, p1, a, b, out t, out _, out Vector3 c1, out Vector3 c2);
                return Math.Max((c1 - c2).magnitude - radius, 0f);
            }
            // The distance to a convex set is convex along a line: ternary search.
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 60 && hi - lo > 1e-7f; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (Distance(Vector3.Lerp(p0, p1, m1)) <= Distance(Vector3.Lerp(p0, p1, m2))) hi = m2; else lo = m1;
            }
            t = (lo + hi) * 0.5f;
            return Distance(Vector3.Lerp(p0, p1, t));
        }

        public static bool Overlaps(PhysicsShape x, PhysicsShape y) => Contact(x, y, out _, out _);

        /// <summary>
        /// Whether two shapes touch; normal points from y towards x (the way to push x out) and depth
        /// is how far they interpenetrate.
        /// </summary>
        public static bool Contact(PhysicsShape x, PhysicsShape y, out Vector3 normal, out float depth)
        {
            normal = Vector3.up;
            depth = 0f;
            if (!x.isBox && !y.isBox)
            {
                SegmentSegment(x.a, x.b, y.a, y.b, out _, out _, out Vector3 cx, out Vector3 cy);
                Vector3 d = cx - cy;
                float len = d.magnitude;
                if (len > x.radius + y.radius) return false;
                normal = len > 1e-6f ? d / len : Vector3.up;
                depth = x.radius + y.radius - len;
                return true;
            }
            if (x.isBox && y.isBox) return BoxBox(x, y, out normal, out depth);
            if (x.isBox)
            {
                if (!Contact(y, x, out normal, out depth)) return false;
                normal = -normal;
                return true;
            }
            // x is a segment shape, y a box.
            float dist = y.SegmentDistance(x.a, x.b, out float t);
            if (dist > x.radius) return false;
            Vector3 p = Vector3.Lerp(x.a, x.b, t);
            if (dist > 1e-6f)
            {
                Vector3 q = y.ClosestPoint(p);
                normal = (p - q) / (p - q).magnitude;
                depth = x.radius - dist;
                return true;
            }
            // The core is inside the box: leave by the nearest face.
            Vector3 l = y.ToLocal(p);
            float best = float.MaxValue;
            Vector3 axis = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                float gap = y.halfExtents[i] - Math.Abs(l[i]);
                if (gap < best)
                {
                    best = gap;
                    axis = Vector3.zero;
                    axis[i] = l[i] >= 0f ? 1f : -1f;
                }
            }
            normal = y.rotation * axis;
            depth = best + x.radius;
            return true;
        }

        private static bool BoxBox(PhysicsShape x, PhysicsShape y, out Vector3 normal, out float depth)
        {
            normal = Vector3.up;
            depth = float.MaxValue;
            var ax = new[] { x.rotation * Vector3.right, x.rotation * Vector3.up, x.rotation * Vector3.forward };
            var ay = new[] { y.rotation * Vector3.right, y.rotation * Vector3.up, y.rotation * Vector3.forward };
            Vector3 delta = x.center - y.center;
            var axes = new List<Vector3>(15);
            axes.AddRange(ax);
            axes.AddRange(ay);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Vector3 c = Vector3.Cross(ax[i], ay[j]);
                    if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized);
                }
            foreach (var n in axes)
            {
                float rx = Math.Abs(Vector3.Dot(ax[0], n)) * x.halfExtents.x + Math.Abs(Vector3.Dot(ax[1], n)) * x.halfExtents.y + Math.Abs(Vector3.Dot(ax[2], n)) * x.halfExtents.z;
                float ry = Math.Abs(Vector3.Dot(ay[0], n)) * y.halfExtents.x + Math.Abs(Vector3.Dot(ay[1], n)) * y.halfExtents.y + Math.Abs(Vector3.Dot(ay[2], n)) * y.halfExtents.z;
                float dist = Vector3.Dot(delta, n);
                float overlap = rx + ry - Math.Abs(dist);
                if (overlap < 0f) return false;
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = dist >= 0f ? n : -n;
                }
            }
            return true;
        }

        public enum CastResult { Miss, Hit, StartsInside }

        /// <summary>
        /// Ray against the solid shape; false when the origin is inside (Unity does not report
        /// colliders a ray starts in) or nothing is hit within maxDistance.
        /// </summary>
        public bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            if (isBox)
            {
                Vector3 o = ToLocal(origin), d = LocalDir(dir);
                if (Math.Abs(o.x) <= halfExtents.x && Math.Abs(o.y) <= halfExtents.y && Math.Abs(o.z) <= halfExtents.z) return false;
                if (!RayBox(o, d, halfExtents, out t, out Vector3 ln) || t > maxDistance) return false;
                normal = rotation * ln;
                return true;
            }
            if ((origin - ClosestOnSegment(a, b, origin)).sqrMagnitude <= radius * radius) return false;
            if (!RayCapsule(origin, dir, a, b, radius, out t)) return false;
            if (t > maxDistance) return false;
            Vector3 p = origin + dir * t;
            Vector3 n = p - ClosestOnSegment(a, b, p);
            normal = n.sqrMagnitude > 0f ? n.normalized : -dir;
            return true;
        }

        /// <summary>Sweeps a sphere of radius r from origin along dir against this shape.</summary>
        public CastResult SphereCast(Vector3 origin, float r, Vector3 dir, float maxDistance, out float t, out Vector3 point, out Vector3 normal)
        {
            t = 0f;
            point = Vector3.zero;
            normal = Vector3.zero;
            if (Distance(origin) <= r) return CastResult.StartsInside;
            if (!isBox)
            {
                var inflated = Capsule(a, b, radius + r);
                if (!inflated.Raycast(origin, dir, maxDistance, out t, out normal)) return CastResult.Miss;
                Vector3 c = origin + dir * t;
                point = ClosestPoint(c);
                return CastResult.Hit;
            }
            // Rounded box: start where the ray enters the box grown by r, then advance by the
            // distance to the box until the sphere touches it.
            var grown = Box(center, rotation, halfExtents + new Vector3(r, r, r));
            if (!grown.Raycast(origin, dir, maxDistance, out t, out _)) return CastResult.Miss;
            for (int i = 0; i < 64; i++)
            {
                float gap = Distance(origin + dir * t) - r;
                if (gap <= 1e-5f) break;
                t += gap;
                if (t > maxDistance) return CastResult.Miss;
                // A sphere sweep against a box that has not closed the gap after 64 steps is
                // counted as a miss here, whereas Unity's sweep test is exact.
                if (i == 63) return CastResult.Miss;
            }
            Vector3 centre = origin + dir * t;
            point = ClosestPoint(centre);
            Vector3 nn = centre - point;
            normal = nn.sqrMagnitude > 0f ? nn.normalized : -dir;
            return CastResult.Hit;
        }

        // ---- primitive maths ----

        private static bool RayBox(Vector3 o, Vector3 d, Vector3 he, out float tEnter, out Vector3 normal)
        {
            tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (Math.Abs(o[i]) > he[i]) return false;
                    continue;
                }
                float t1 = (-he[i] - o[i]) / d[i];
                float t2 = (he[i] - o[i]) / d[i];
                float sign = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    normal = Vector3.zero;
                    normal[i] = sign;
                }
                if (t2 < tExit) tExit = t2;
                if (tEnter > tExit) return false;
            }
            if (tExit < 0f || tEnter < 0f) return false;
            return true;
        }

        private static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            t = 0f;
            Vector3 m = o - c;
            float bq = Vector3.Dot(m, d);
            float cq = Vector3.Dot(m, m) - r * r;
            if (cq > 0f && bq > 0f) return false;
            float disc = bq * bq - cq;
            if (disc < 0f) return false;
            t = -bq - (float)Math.Sqrt(disc);
            if (t < 0f) t = 0f;
            return true;
        }

        private static bool RayCapsule(Vector3 o, Vector3 d, Vector3 p0, Vector3 p1, float r, out float t)
        {
            t = float.MaxValue;
            bool hit = false;
            if (RaySphere(o, d, p0, r, out float ts) && ts < t) { t = ts; hit = true; }
            if (RaySphere(o, d, p1, r, out ts) && ts < t) { t = ts; hit = true; }
            Vector3 axis = p1 - p0;
            float len = axis.magnitude;
            if (len > 1e-9f)
            {
                Vector3 u = axis / len;
                Vector3 m = o - p0;
                Vector3 dPerp = d - u * Vector3.Dot(d, u);
                Vector3 mPerp = m - u * Vector3.Dot(m, u);
                float qa = Vector3.Dot(dPerp, dPerp);
                float qb = 2f * Vector3.Dot(dPerp, mPerp);
                float qc = Vector3.Dot(mPerp, mPerp) - r * r;
                if (qa > 1e-12f)
                {
                    float disc = qb * qb - 4f * qa * qc;
                    if (disc >= 0f)
                    {
                        float tc = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
                        if (tc >= 0f)
                        {
                            float along = Vector3.Dot(m + d * tc, u);
                            if (along >= 0f && along <= len && tc < t) { t = tc; hit = true; }
                        }
                    }
                }
            }
            return hit;
        }

        internal static Vector3 ClosestOnSegment(Vector3 p0, Vector3 p1, Vector3 p)
        {
            Vector3 ab = p1 - p0;
            float l2 = ab.sqrMagnitude;
            if (l2 < 1e-12f) return p0;
            float t = Mathf.Clamp01(Vector3.Dot(p - p0, ab) / l2);
            return p0 + ab * t;
        }

        /// <summary>Closest points between segments p1-q1 and p2-q2 (parameters s and t).</summary>
        private static void SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2,
            out float s, out float t, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            const float eps = 1e-12f;
            if (a <= eps && e <= eps) { s = t = 0f; c1 = p1; c2 = p2; return; }
            if (a <= eps)
            {
                s = 0f;
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= eps)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    float bb = Vector3.Dot(d1, d2);
                    float denom = a * e - bb * bb;
                    s = denom > eps ? Mathf.Clamp01((bb * f - c * e) / denom) : 0f;
                    t = (bb * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((bb - c) / a); }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Stand-in only: puts the world families (physics, screen, quality, audio listener, render
    /// pipeline) back to their start values. Engine.Reset calls it.
    /// </summary>
    internal static class WorldReset
    {
        internal static void Run()
        {
            Physics.ResetState();
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            QualitySettings.vSyncCount = 1;
            AudioListener.pause = false;
            Rendering.GraphicsSettings.defaultRenderPipeline = null;
            Gizmos.color = Color.white;
            Gizmos.matrix = Matrix4x4.identity;
        }
    }
}
