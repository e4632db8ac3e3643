// Stand-in for UnityEngine.PolygonCollider2D: closed paths in local space.
using System.Collections.Generic;

namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] private List<Vector2[]> m_Paths = new List<Vector2[]>
        {
            new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
        };

        public int pathCount
        {
            get { return m_Paths.Count; }
            set
            {
                List<Vector2[]> paths = new List<Vector2[]>(m_Paths);
                while (paths.Count > value) paths.RemoveAt(paths.Count - 1);
                while (paths.Count < value) paths.Add(new Vector2[0]);
                m_Paths = paths;
            }
        }

        public Vector2[] points
        {
            get { return m_Paths.Count > 0 ? (Vector2[])m_Paths[0].Clone() : new Vector2[0]; }
            set { m_Paths = new List<Vector2[]> { value == null ? new Vector2[0] : (Vector2[])value.Clone() }; }
        }

        public Vector2[] GetPath(int index) { return (Vector2[])m_Paths[index].Clone(); }

        public void SetPath(int index, Vector2[] points)
        {
            List<Vector2[]> paths = new List<Vector2[]>(m_Paths);
            while (paths.Count <= index) paths.Add(new Vector2[0]);
            paths[index] = points == null ? new Vector2[0] : (Vector2[])points.Clone();
            m_Paths = paths;
        }

        public void SetPath(int index, List<Vector2> points) { SetPath(index, points == null ? null : points.ToArray()); }

        internal override object ShapeKey { get { return m_Paths; } }

        internal override List<Vector2[]> WorldPaths()
        {
            List<Vector2[]> world = new List<Vector2[]>(m_Paths.Count);
            foreach (Vector2[] path in m_Paths) world.Add(ToWorld(path));
            return world;
        }
    }
}
