// Stand-in for UnityEngine.Rigidbody2D: keeps its values; Physics2D.Simulate integrates gravity, forces, drag and velocity into its Transform.
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Inertia = 1f;
        [SerializeField] private float m_LinearDrag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private RigidbodyConstraints2D m_Constraints;
        private Vector2 m_Velocity;
        private float m_AngularVelocity;
        private Vector2 m_Force;
        private float m_Torque;
        private Vector2? m_MovePosition;
        private float? m_MoveRotation;
        private bool m_Sleeping;

        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; } }
        public float drag { get { return m_LinearDrag; } set { m_LinearDrag = Mathf.Max(value, 0f); } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; ApplyConstraints(); } }

        public bool freezeRotation
        {
            get { return (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? m_Constraints | RigidbodyConstraints2D.FreezeRotation : m_Constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; ApplyConstraints(); m_Sleeping = false; } }
        public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; ApplyConstraints(); m_Sleeping = false; } }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set
            {
                Vector3 euler = transform.eulerAngles;
                transform.rotation = Quaternion.Euler(euler.x, euler.y, value);
            }
        }

        internal bool IsLive { get { return this != null && m_Simulated && gameObject.activeInHierarchy; } }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity = m_Velocity + force / m_Mass;
            else m_Force += force;
            m_Sleeping = false;
        }

        public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) angularVelocity = m_AngularVelocity + torque / m_Inertia * Mathf.Rad2Deg;
            else m_Torque += torque;
            m_Sleeping = false;
        }

        public void MoveRotation(float angle) { m_MoveRotation = angle; }
        public void MoveRotation(Quaternion rotation) { m_MoveRotation = rotation.eulerAngles.z; }
        public void Sleep() { m_Sleeping = true; }

        public bool IsTouching(Collider2D collider)
        {
            foreach (Collider2D own in GetComponentsInChildren<Collider2D>())
            {
                if (own.attachedRigidbody == this && own.IsTouching(collider)) return true;
            }
            return false;
        }

        private void ApplyConstraints()
        {
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0) m_Velocity.x = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0) m_Velocity.y = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0) m_AngularVelocity = 0f;
        }

        internal void Integrate(float dt, Vector2 gravity)
        {
            if (m_MovePosition.HasValue)
            {
                position = m_MovePosition.Value;
                m_MovePosition = null;
            }
            if (m_MoveRotation.HasValue)
            {
                rotation = m_MoveRotation.Value;
                m_MoveRotation = null;
            }
            if (m_BodyType == RigidbodyType2D.Static) return;
            if (m_BodyType == RigidbodyType2D.Dynamic && !m_Sleeping)
            {
                m_Velocity += (gravity * m_GravityScale + m_Force / m_Mass) * dt;
                m_Velocity *= 1f / (1f + dt * m_LinearDrag);
                m_AngularVelocity += m_Torque / m_Inertia * Mathf.Rad2Deg * dt;
                m_AngularVelocity *= 1f / (1f + dt * m_AngularDrag);
            }
            m_Force = Vector2.zero;
            m_Torque = 0f;
            ApplyConstraints();
            if (m_Velocity != Vector2.zero) position += m_Velocity * dt;
            if (m_AngularVelocity != 0f) rotation += m_AngularVelocity * dt;
        }

        internal void Stop()
        {
            m_Velocity = Vector2.zero;
            m_AngularVelocity = 0f;
        }
    }
}
