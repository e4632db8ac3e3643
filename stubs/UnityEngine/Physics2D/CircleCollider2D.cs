// Stand-in for UnityEngine.CircleCollider2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        internal override object ShapeKey { get { return m_Radius; } }

        internal override List<Vector2[]> WorldPaths()
        {
            Vector2 c = WorldCenter;
            float r = WorldRadius;
            Vector2[] path = new Vector2[16];
            for (int i = 0; i < path.Length; i++)
            {
                float a = Mathf.PI * 2f * i / path.Length;
                path[i] = c + new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * r;
            }
            return new List<Vector2[]> { path };
        }

        internal override bool ContainsPoint(Vector2 point) { return (point - WorldCenter).sqrMagnitude <= WorldRadius * WorldRadius; }

        internal override float DistanceTo(Vector2 point) { return Mathf.Max(0f, (point - WorldCenter).magnitude - WorldRadius); }

        internal override bool RaycastShape(Vector2 origin, Vector2 direction, float maxDistance, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = Vector2.zero;
            Vector2 m = origin - WorldCenter;
            float r = WorldRadius;
            float b = Vector2.Dot(m, direction), c = m.sqrMagnitude - r * r;
            if (c > 0f && b > 0f) return false;
            float disc = b * b - c;
            if (disc < 0f) return false;
            distance = Mathf.Max(0f, -b - Mathf.Sqrt(disc));
            if (distance > maxDistance) return false;
            normal = (origin + direction * distance - WorldCenter).normalized;
            return true;
        }
    }
}
