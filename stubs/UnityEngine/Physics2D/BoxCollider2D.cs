// Stand-in for UnityEngine.BoxCollider2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;
        [SerializeField] private float m_EdgeRadius;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override object ShapeKey { get { return m_Size; } }

        internal override List<Vector2[]> WorldPaths()
        {
            Vector2 h = m_Size * 0.5f;
            return new List<Vector2[]> { ToWorld(new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }) };
        }
    }
}
