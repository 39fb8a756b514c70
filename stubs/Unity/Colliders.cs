// Stand-in for Unity's engine (colliders), not the real engine.
// Written from Unity's public documentation and from how the project calls it. A collider's
// world shape comes from its transform (position, rotation, lossyScale); a MeshCollider is the box
// of its mesh's bounds.
using System;

namespace UnityEngine
{
    /// <summary>Base of the colliders. Every collider registers with Physics when it is made.</summary>
    public class Collider : Component
    {
        private bool m_Enabled = true;
        private bool m_IsTrigger;

        public Collider()
        {
            Physics.Register(this);
        }

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if ((object)rb != null && !rb.m_Destroyed) return rb;
                }
                return null;
            }
        }

        /// <summary>World-space box around the collider (zero when it is disabled or inactive).</summary>
        public Bounds bounds => IsLive ? GetWorldShape().Bounds : new Bounds(transform.position, Vector3.zero);

        /// <summary>
        /// The point on the collider nearest to position; position itself when it is inside.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position) => GetWorldShape().ClosestPoint(position);

        /// <summary>Alive, enabled and on an active object.</summary>
        internal bool IsLive => !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;

        internal virtual PhysicsShape GetWorldShape() => PhysicsShape.Sphere(transform.position, 0f);

        internal static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));
        internal static float MaxAbs(float a, float b, float c) => Math.Max(Math.Abs(a), Math.Max(Math.Abs(b), Math.Abs(c)));
    }

    public class SphereCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override PhysicsShape GetWorldShape()
        {
            var t = transform;
            Vector3 s = t.lossyScale;
            return PhysicsShape.Sphere(t.TransformPoint(m_Center), Math.Abs(m_Radius) * MaxAbs(s.x, s.y, s.z));
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        internal override PhysicsShape GetWorldShape()
        {
            var t = transform;
            return PhysicsShape.Box(t.TransformPoint(m_Center), t.rotation, Vector3.Scale(m_Size * 0.5f, t.lossyScale));
        }
    }

    public class CapsuleCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;
        private float m_Height = 2f;
        private int m_Direction = 1;
        public float radius { get => m_Radius; set => m_Radius = value; }
        public float height { get => m_Height; set => m_Height = value; }
        /// <summary>Axis of the capsule: 0 = X, 1 = Y, 2 = Z (local).</summary>
        public int direction { get => m_Direction; set => m_Direction = value; }

        internal override PhysicsShape GetWorldShape()
        {
            var t = transform;
            Vector3 s = t.lossyScale;
            float axisScale, radiusScale;
            Vector3 axis;
            switch (m_Direction)
            {
                case 0: axis = Vector3.right; axisScale = Math.Abs(s.x); radiusScale = MaxAbs(s.y, s.z); break;
                case 2: axis = Vector3.forward; axisScale = Math.Abs(s.z); radiusScale = MaxAbs(s.x, s.y); break;
                default: axis = Vector3.up; axisScale = Math.Abs(s.y); radiusScale = MaxAbs(s.x, s.z); break;
            }
            float r = Math.Abs(m_Radius) * radiusScale;
            float half = Math.Max(Math.Abs(m_Height) * axisScale * 0.5f - r, 0f);
            Vector3 c = t.TransformPoint(m_Center);
            Vector3 worldAxis = t.rotation * axis;
            return PhysicsShape.Capsule(c - worldAxis * half, c + worldAxis * half, r);
        }
    }

    /// <summary>A mesh collider; the stand-in collides with the box of the mesh's bounds.</summary>
    public class MeshCollider : Collider
    {
        private Mesh m_SharedMesh;

        public Mesh sharedMesh { get => m_SharedMesh; set => m_SharedMesh = value; }

        internal override PhysicsShape GetWorldShape()
        {
            var t = transform;
            Mesh mesh = m_SharedMesh;
            if (mesh == null)
            {
                var filter = GetComponent<MeshFilter>();
                if (filter != null) mesh = filter.sharedMesh;
            }
            Bounds local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            return PhysicsShape.Box(t.TransformPoint(local.center), t.rotation, Vector3.Scale(local.extents, t.lossyScale));
        }
    }
}
