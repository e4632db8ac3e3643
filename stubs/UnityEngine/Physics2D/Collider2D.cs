// Stand-in for UnityEngine.Collider2D: a shape in world space that Physics2D queries and the stand-in's simple contacts use.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private float m_Density = 1f;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        public Bounds bounds { get { Physics2D.NewEpoch(); return Shape2D.BoundsOf(Paths, transform.position.z); } }

        [System.NonSerialized] private List<Vector2[]> m_Paths;
        [System.NonSerialized] private Bounds m_Bounds;
        [System.NonSerialized] private Vector3 m_KeyPosition;
        [System.NonSerialized] private Quaternion m_KeyRotation;
        [System.NonSerialized] private Vector3 m_KeyScale;
        [System.NonSerialized] private Vector2 m_KeyOffset;
        [System.NonSerialized] private object m_KeyShape;
        [System.NonSerialized] private Matrix4x4 m_World;
        [System.NonSerialized] private int m_Epoch = -1;

        internal virtual object ShapeKey { get { return null; } }

        internal List<Vector2[]> Paths
        {
            get
            {
                if (m_Epoch == Physics2D.Epoch && m_Paths != null) return m_Paths;
                m_Epoch = Physics2D.Epoch;
                Transform t = transform;
                Vector3 position = t.position, scale = t.lossyScale;
                Quaternion rotation = t.rotation;
                object shape = ShapeKey;
                if (m_Paths == null || !position.Equals(m_KeyPosition) || !rotation.Equals(m_KeyRotation) || !scale.Equals(m_KeyScale)
                    || !m_Offset.Equals(m_KeyOffset) || !Equals(shape, m_KeyShape))
                {
                    m_World = Matrix4x4.TRS(position, rotation, scale);
                    m_Paths = WorldPaths();
                    m_Bounds = Shape2D.BoundsOf(m_Paths, 0f);
                    m_KeyPosition = position;
                    m_KeyRotation = rotation;
                    m_KeyScale = scale;
                    m_KeyOffset = m_Offset;
                    m_KeyShape = shape;
                }
                return m_Paths;
            }
        }

        internal Bounds CachedBounds
        {
            get
            {
                if (Paths == null) return new Bounds();
                return m_Bounds;
            }
        }

        internal virtual bool IsClosed { get { return true; } }

        internal virtual List<Vector2[]> WorldPaths() { return new List<Vector2[]>(); }

        internal bool IsLive { get { return this != null && isActiveAndEnabled; } }

        internal Vector2[] ToWorld(Vector2[] local)
        {
            Vector2[] world = new Vector2[local.Length];
            for (int i = 0; i < local.Length; i++) world[i] = m_World.MultiplyPoint3x4(local[i] + m_Offset);
            return world;
        }

        internal virtual bool ContainsPoint(Vector2 point)
        {
            if (!IsClosed) return false;
            foreach (Vector2[] path in Paths)
            {
                if (path.Length > 2 && Shape2D.PointInPolygon(point, path)) return true;
            }
            return false;
        }

        internal virtual bool RaycastShape(Vector2 origin, Vector2 direction, float maxDistance, out float distance, out Vector2 normal)
        {
            return Shape2D.RayPaths(origin, direction, maxDistance, Paths, IsClosed, out distance, out normal);
        }

        internal virtual float DistanceTo(Vector2 point)
        {
            return ContainsPoint(point) ? 0f : Shape2D.DistanceToPaths(point, Paths, IsClosed);
        }

        internal bool Overlaps(Collider2D other)
        {
            if (!CachedBounds.Intersects(other.CachedBounds)) return false;
            if (other is CircleCollider2D circle) return DistanceTo(circle.WorldCenter) <= circle.WorldRadius;
            if (this is CircleCollider2D own) return other.DistanceTo(own.WorldCenter) <= own.WorldRadius;
            List<Vector2[]> mine = Paths, theirs = other.Paths;
            foreach (Vector2[] path in mine) foreach (Vector2 p in path) if (other.ContainsPoint(p)) return true;
            foreach (Vector2[] path in theirs) foreach (Vector2 p in path) if (ContainsPoint(p)) return true;
            foreach (Vector2[] a in mine)
            {
                int ca = IsClosed ? a.Length : a.Length - 1;
                for (int i = 0; i < ca; i++)
                {
                    foreach (Vector2[] b in theirs)
                    {
                        int cb = other.IsClosed ? b.Length : b.Length - 1;
                        for (int j = 0; j < cb; j++)
                        {
                            if (Shape2D.SegmentsIntersect(a[i], a[(i + 1) % a.Length], b[j], b[(j + 1) % b.Length])) return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool OverlapPoint(Vector2 point)
        {
            Physics2D.NewEpoch();
            return ContainsPoint(point);
        }

        public bool IsTouching(Collider2D collider)
        {
            Physics2D.NewEpoch();
            return collider != null && collider.IsLive && IsLive && Overlaps(collider);
        }

        public bool IsTouchingLayers() { return IsTouchingLayers(Physics2D.AllLayers); }

        public bool IsTouchingLayers(int layerMask)
        {
            foreach (Collider2D other in Physics2D.LiveColliders())
            {
                if (other != this && (layerMask & (1 << other.gameObject.layer)) != 0 && Overlaps(other)) return true;
            }
            return false;
        }
    }
}
