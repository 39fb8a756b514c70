// Stand-in for Unity's engine (rigid bodies), not the real engine.
// Written from Unity's public documentation and from how the project calls it. Physics.Simulate
// moves each body: MovePosition/MoveRotation targets, forces, gravity and damping.
using System;

namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2,
    }

    public class Rigidbody : Component
    {
        private Vector3 m_LinearVelocity;
        private Vector3 m_AngularVelocity;
        private float m_Mass = 1f;
        private float m_LinearDamping;
        private float m_AngularDamping = 0.05f;
        private bool m_UseGravity = true;
        private bool m_IsKinematic;
        private RigidbodyInterpolation m_Interpolation;

        // Pending until the next physics step.
        private Vector3 m_Acceleration;
        private Vector3 m_VelocityChange;
        private Vector3 m_AngularAcceleration;
        private Vector3 m_AngularVelocityChange;
        private bool m_HasMovePosition;
        private Vector3 m_MovePosition;
        private bool m_HasMoveRotation;
        private Quaternion m_MoveRotation;

        public Rigidbody()
        {
            Physics.Register(this);
        }

        public Vector3 linearVelocity
        {
            get => m_LinearVelocity;
            set => m_LinearVelocity = value;
        }

        /// <summary>Angular velocity in radians per second, world space.</summary>
        public Vector3 angularVelocity
        {
            get => m_AngularVelocity;
            set => m_AngularVelocity = value;
        }

        public float mass
        {
            get => m_Mass;
            set => m_Mass = Math.Max(value, 1e-7f);
        }

        public float linearDamping
        {
            get => m_LinearDamping;
            set => m_LinearDamping = Math.Max(value, 0f);
        }

        public float angularDamping
        {
            get => m_AngularDamping;
            set => m_AngularDamping = Math.Max(value, 0f);
        }

        public bool useGravity
        {
            get => m_UseGravity;
            set => m_UseGravity = value;
        }

        public bool isKinematic
        {
            get => m_IsKinematic;
            set => m_IsKinematic = value;
        }

        public RigidbodyInterpolation interpolation
        {
            get => m_Interpolation;
            set => m_Interpolation = value;
        }

        /// <summary>The body's position (its transform's; setting it teleports the body).</summary>
        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        /// <summary>
        /// World centre of the attached colliders' bounds (the body's position when it has none).
        /// </summary>
        public Vector3 worldCenterOfMass
        {
            get
            {
                bool any = false;
                var total = new Bounds();
                foreach (var c in GetComponentsInChildren<Collider>())
                {
                    if (c == null || !c.IsLive || c.isTrigger || !ReferenceEquals(c.attachedRigidbody, this)) continue;
                    if (!any) { total = c.bounds; any = true; }
                    else total.Encapsulate(c.bounds);
                }
                return any ? total.center : transform.position;
            }
        }

        /// <summary>Moves the body to position in the next physics step.</summary>
        public void MovePosition(Vector3 position)
        {
            m_HasMovePosition = true;
            m_MovePosition = position;
        }

        /// <summary>Rotates the body to rot in the next physics step.</summary>
        public void MoveRotation(Quaternion rot)
        {
            m_HasMoveRotation = true;
            m_MoveRotation = rot;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Acceleration += force / m_Mass; break;
                case ForceMode.Acceleration: m_Acceleration += force; break;
                case ForceMode.Impulse: m_VelocityChange += force / m_Mass; break;
                case ForceMode.VelocityChange: m_VelocityChange += force; break;
            }
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            float inertia = Inertia();
            switch (mode)
            {
                case ForceMode.Force: m_AngularAcceleration += torque / inertia; break;
                case ForceMode.Acceleration: m_AngularAcceleration += torque; break;
                case ForceMode.Impulse: m_AngularVelocityChange += torque / inertia; break;
                case ForceMode.VelocityChange: m_AngularVelocityChange += torque; break;
            }
        }

        /// <summary>
        /// Pushes the body away from explosionPosition, the force falling off linearly to zero at
        /// explosionRadius (full force everywhere when the radius is 0). upwardsModifier moves the
        /// point the direction is taken from down by that much, lifting the push.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
            float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 target = worldCenterOfMass;
            float distance = Vector3.Distance(target, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = target - from;
            if (dir.sqrMagnitude < 1e-12f) dir = Vector3.up;
            AddForce(dir.normalized * (explosionForce * scale), mode);
        }

        /// <summary>A plain scalar inertia: a solid sphere as big as the attached colliders.</summary>
        private float Inertia()
        {
            float r = 0.5f;
            foreach (var c in GetComponentsInChildren<Collider>())
            {
                if (c == null || !c.IsLive || c.isTrigger || !ReferenceEquals(c.attachedRigidbody, this)) continue;
                r = Math.Max(r, c.bounds.extents.magnitude);
            }
            return Math.Max(0.4f * m_Mass * r * r, 1e-6f);
        }

        /// <summary>One physics step of this body (Physics.Simulate calls it).</summary>
        internal void Step(float dt)
        {
            var t = transform;
            if (m_HasMovePosition) { t.position = m_MovePosition; m_HasMovePosition = false; }
            if (m_HasMoveRotation) { t.rotation = m_MoveRotation; m_HasMoveRotation = false; }

            if (m_IsKinematic)
            {
                ClearPending();
                return;
            }

            Vector3 acc = m_Acceleration;
            if (m_UseGravity) acc += Physics.gravity;
            m_LinearVelocity += acc * dt + m_VelocityChange;
            m_AngularVelocity += m_AngularAcceleration * dt + m_AngularVelocityChange;
            ClearPending();

            m_LinearVelocity *= 1f / (1f + dt * m_LinearDamping);
            m_AngularVelocity *= 1f / (1f + dt * m_AngularDamping);

            if (m_LinearVelocity != Vector3.zero) t.position += m_LinearVelocity * dt;
            float w = m_AngularVelocity.magnitude;
            if (w > 1e-9f)
                t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity / w) * t.rotation;
        }

        /// <summary>Moves the body out of a contact and drops the velocity that points into it.</summary>
        internal void PushOut(Vector3 offset)
        {
            transform.position += offset;
            float len = offset.magnitude;
            if (len < 1e-9f) return;
            Vector3 n = offset / len;
            float into = Vector3.Dot(m_LinearVelocity, n);
            if (into < 0f) m_LinearVelocity -= n * into;
        }

        private void ClearPending()
        {
            m_Acceleration = Vector3.zero;
            m_VelocityChange = Vector3.zero;
            m_AngularAcceleration = Vector3.zero;
            m_AngularVelocityChange = Vector3.zero;
        }
    }
}
