// Stand-in for UnityEngine.EdgeCollider2D: an open polyline.
using System.Collections.Generic;

namespace UnityEngine
{
    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public int pointCount { get { return m_Points.Length; } }
        public int edgeCount { get { return Mathf.Max(0, m_Points.Length - 1); } }

        internal override bool IsClosed { get { return false; } }

        internal override List<Vector2[]> WorldPaths() { return new List<Vector2[]> { ToWorld(m_Points) }; }
    }
}
