// Stand-in for UnityEngine.Collision2D: what OnCollisionEnter2D/Stay2D/Exit2D receive (collider is the other one; gameObject and transform are its body's, as in Unity).
namespace UnityEngine
{
    public class Collision2D
    {
        internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];

        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Rigidbody2D otherRigidbody { get { return otherCollider != null ? otherCollider.attachedRigidbody : null; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null; } }
        public Vector2 relativeVelocity { get; internal set; }
        public bool enabled { get; set; } = true;
        public ContactPoint2D[] contacts { get { return (ContactPoint2D[])m_Contacts.Clone(); } }

    }
}
