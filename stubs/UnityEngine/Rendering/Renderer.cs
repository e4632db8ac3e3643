// Stand-in for UnityEngine.Renderer: draws nothing, keeps its materials, sorting and enabled state; material gives it its own copy, as Unity does.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private int m_SortingLayerID;
        [System.NonSerialized] private Material[] m_Owned = new Material[0];

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_Owned = new Material[m_Materials.Length];
            }
        }

        public Material material
        {
            get
            {
                Material[] all = materials;
                return all.Length > 0 ? all[0] : null;
            }
            set
            {
                Material[] all = (Material[])m_Materials.Clone();
                if (all.Length == 0) all = new Material[1];
                all[0] = value;
                m_Materials = all;
                Material[] owned = new Material[all.Length];
                System.Array.Copy(m_Owned, owned, System.Math.Min(m_Owned.Length, owned.Length));
                owned[0] = value;
                m_Owned = owned;
            }
        }

        public Material[] materials
        {
            get
            {
                if (m_Owned.Length != m_Materials.Length) m_Owned = new Material[m_Materials.Length];
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    if (m_Materials[i] != null && !ReferenceEquals(m_Materials[i], m_Owned[i]))
                    {
                        Material copy = new Material(m_Materials[i]);
                        copy.name = m_Materials[i].name + " (Instance)";
                        m_Materials[i] = copy;
                        m_Owned[i] = copy;
                    }
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_Owned = (Material[])m_Materials.Clone();
            }
        }

        public virtual Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds;
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                {
                    world.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                }
                return world;
            }
        }
    }
}
