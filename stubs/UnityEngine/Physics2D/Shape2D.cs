// Geometry helpers of the stand-in's 2D queries (no Unity counterpart): point in polygon, ray against segments, distances.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Shape2D
    {
        public static bool PointInPolygon(Vector2 p, Vector2[] poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        public static bool RaySegment(Vector2 o, Vector2 d, Vector2 a, Vector2 b, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = Vector2.zero;
            Vector2 e = b - a;
            float denom = d.x * e.y - d.y * e.x;
            if (Mathf.Abs(denom) < 1E-12f) return false;
            Vector2 ao = a - o;
            t = (ao.x * e.y - ao.y * e.x) / denom;
            float u = (ao.x * d.y - ao.y * d.x) / denom;
            if (t < 0f || u < 0f || u > 1f) return false;
            normal = new Vector2(-e.y, e.x).normalized;
            if (Vector2.Dot(normal, d) > 0f) normal = -normal;
            return true;
        }

        public static bool RayPaths(Vector2 o, Vector2 d, float maxDist, List<Vector2[]> paths, bool closed, out float dist, out Vector2 normal)
        {
            dist = float.PositiveInfinity;
            normal = Vector2.zero;
            foreach (Vector2[] path in paths)
            {
                int count = closed ? path.Length : path.Length - 1;
                for (int i = 0; i < count; i++)
                {
                    float t;
                    Vector2 n;
                    if (RaySegment(o, d, path[i], path[(i + 1) % path.Length], out t, out n) && t <= maxDist && t < dist)
                    {
                        dist = t;
                        normal = n;
                    }
                }
            }
            return !float.IsPositiveInfinity(dist);
        }

        public static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float len = e.sqrMagnitude;
            float t = len > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, e) / len) : 0f;
            return a + e * t;
        }

        public static float DistanceToPaths(Vector2 p, List<Vector2[]> paths, bool closed)
        {
            float best = float.PositiveInfinity;
            foreach (Vector2[] path in paths)
            {
                if (path.Length == 1) best = Mathf.Min(best, (p - path[0]).magnitude);
                int count = closed ? path.Length : path.Length - 1;
                for (int i = 0; i < count; i++)
                {
                    best = Mathf.Min(best, (p - ClosestOnSegment(p, path[i], path[(i + 1) % path.Length])).magnitude);
                }
            }
            return best;
        }

        public static bool SegmentsIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(d - c, a - c), d2 = Cross(d - c, b - c), d3 = Cross(b - a, c - a), d4 = Cross(b - a, d - a);
            return ((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f)) && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f));
        }

        private static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        public static Bounds BoundsOf(List<Vector2[]> paths, float z)
        {
            bool first = true;
            Vector2 min = Vector2.zero, max = Vector2.zero;
            foreach (Vector2[] path in paths)
            {
                foreach (Vector2 p in path)
                {
                    min = first ? p : Vector2.Min(min, p);
                    max = first ? p : Vector2.Max(max, p);
                    first = false;
                }
            }
            Bounds bounds = new Bounds();
            bounds.SetMinMax(new Vector3(min.x, min.y, z), new Vector3(max.x, max.y, z));
            return bounds;
        }
    }
}
