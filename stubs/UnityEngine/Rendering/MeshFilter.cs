// Stand-in for UnityEngine.MeshFilter: mesh gives this filter its own copy of a shared mesh, as Unity does.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        [System.NonSerialized] private Mesh m_Owned;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Owned = null; } }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !ReferenceEquals(m_Mesh, m_Owned))
                {
                    m_Owned = m_Mesh.Copy();
                    m_Owned.name = m_Mesh.name + " Instance";
                    m_Mesh = m_Owned;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_Owned = value;
            }
        }
    }
}
