// Stand-in for UnityEngine.BoxCollider (3D): a box (center, size) in its Transform's space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        public override Bounds bounds
        {
            get
            {
                Bounds world = new Bounds(transform.TransformPoint(m_Center), Vector3.zero);
                Vector3 e = m_Size * 0.5f;
                for (int i = 0; i < 8; i++)
                {
                    world.Encapsulate(transform.TransformPoint(m_Center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                }
                return world;
            }
        }
    }
}
