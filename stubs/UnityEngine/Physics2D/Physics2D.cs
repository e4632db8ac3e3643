// Stand-in for UnityEngine.Physics2D: ray and overlap queries over the live colliders, and a simple step (integration, contacts that stop bodies, collision/trigger messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        private static readonly int[] s_IgnoreMatrix = new int[32];
        private static Dictionary<(Collider2D, Collider2D), bool> s_Contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        internal static int Epoch { get; private set; }

        internal static void NewEpoch() { Epoch++; }

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;

        internal static IEnumerable<Collider2D> LiveColliders()
        {
            Epoch++;
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.IsLive);
        }

        private static IEnumerable<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
        {
            foreach (Collider2D c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
                float z = c.transform.position.z;
                if (z < minDepth || z > maxDepth) continue;
                yield return c;
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (s_IgnoreMatrix[layer1] & (1 << layer2)) != 0; }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            if (dir == Vector2.zero) return hits.ToArray();
            foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
            {
                float d;
                Vector2 n;
                if (c.ContainsPoint(origin))
                {
                    if (!queriesStartInColliders) continue;
                    d = 0f;
                    n = -dir;
                }
                else if (!c.RaycastShape(origin, dir, distance, out d, out n))
                {
                    continue;
                }
                hits.Add(new RaycastHit2D
                {
                    collider = c,
                    point = origin + dir * d,
                    centroid = origin + dir * d,
                    normal = n,
                    distance = d,
                    fraction = float.IsPositiveInfinity(distance) ? 0f : (distance > 0f ? d / distance : 0f)
                });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Candidates(layerMask, minDepth, maxDepth).Where(c => c.DistanceTo(point) <= radius).ToArray();
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Candidates(layerMask, minDepth, maxDepth).Where(c => c.ContainsPoint(point)).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return OverlapPointAll(point, layerMask, minDepth, maxDepth).FirstOrDefault();
        }

        public static bool Simulate(float step)
        {
            if (step <= 0f) return false;
            List<Collider2D> colliders = LiveColliders().ToList();
            List<Rigidbody2D> bodies = Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.IsLive).ToList();
            HashSet<(Collider2D, Collider2D)> impacts = new HashSet<(Collider2D, Collider2D)>();
            Dictionary<Rigidbody2D, Vector2> stopped = new Dictionary<Rigidbody2D, Vector2>();
            foreach (Rigidbody2D body in bodies)
            {
                if (body.bodyType != RigidbodyType2D.Dynamic)
                {
                    body.Integrate(step, gravity);
                    continue;
                }
                List<Collider2D> own = colliders.Where(c => c.attachedRigidbody == body && !c.isTrigger).ToList();
                Vector3 before = body.transform.position;
                Quaternion rotationBefore = body.transform.rotation;
                body.Integrate(step, gravity);
                Epoch++;
                Vector3 after = body.transform.position;
                Quaternion rotationAfter = body.transform.rotation;
                if (after == before && rotationAfter == rotationBefore) continue;
                if (!Touching(own, colliders, body, null)) continue;
                Place(body, before, after, rotationBefore, rotationAfter, 0f);
                bool touchingBefore = Touching(own, colliders, body, null);
                if (touchingBefore && body.velocity.y > 0f)
                {
                    Place(body, before, after, rotationBefore, rotationAfter, 1f);
                    continue;
                }
                float lo = 0f, hi = 1f;
                for (int i = 0; i < 10 && !touchingBefore; i++)
                {
                    float mid = (lo + hi) * 0.5f;
                    Place(body, before, after, rotationBefore, rotationAfter, mid);
                    if (Touching(own, colliders, body, null)) hi = mid;
                    else lo = mid;
                }
                Place(body, before, after, rotationBefore, rotationAfter, hi);
                Touching(own, colliders, body, impacts);
                Place(body, before, after, rotationBefore, rotationAfter, lo);
                stopped[body] = body.velocity;
            }
            UpdateContacts(colliders, impacts);
            foreach (KeyValuePair<Rigidbody2D, Vector2> pair in stopped)
            {
                if (pair.Key != null && pair.Key.velocity == pair.Value) pair.Key.Stop();
            }
            return true;
        }

        private static void Place(Rigidbody2D body, Vector3 from, Vector3 to, Quaternion rotationFrom, Quaternion rotationTo, float t)
        {
            body.transform.position = Vector3.Lerp(from, to, t);
            body.transform.rotation = Quaternion.Lerp(rotationFrom, rotationTo, t);
            Epoch++;
        }

        private static bool Solid(Collider2D own, Collider2D other, Rigidbody2D body)
        {
            return other != own && !other.isTrigger && other.attachedRigidbody != body && !GetIgnoreLayerCollision(own.gameObject.layer, other.gameObject.layer);
        }

        private static bool Touching(List<Collider2D> own, List<Collider2D> all, Rigidbody2D body, HashSet<(Collider2D, Collider2D)> record)
        {
            bool touching = false;
            foreach (Collider2D c in own)
            {
                foreach (Collider2D other in all)
                {
                    if (!Solid(c, other, body) || !c.Overlaps(other)) continue;
                    if (record == null) return true;
                    record.Add((c, other));
                    touching = true;
                }
            }
            return touching;
        }

        private static void UpdateContacts(List<Collider2D> colliders, HashSet<(Collider2D, Collider2D)> impacts)
        {
            Dictionary<(Collider2D, Collider2D), bool> current = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                Rigidbody2D ra = a.attachedRigidbody;
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D b = colliders[j];
                    Rigidbody2D rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = (ra != null && ra.bodyType == RigidbodyType2D.Dynamic) || (rb != null && rb.bodyType == RigidbodyType2D.Dynamic);
                    if (!trigger && !dynamic) continue;
                    if (impacts.Contains((a, b)) || impacts.Contains((b, a)) || a.Overlaps(b) || Near(a, b)) current[(a, b)] = trigger;
                }
            }
            Dictionary<(Collider2D, Collider2D), bool> previous = s_Contacts;
            s_Contacts = current;
            foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in current)
            {
                Send(pair.Key.Item1, pair.Key.Item2, pair.Value, previous.ContainsKey(pair.Key) ? "Stay2D" : "Enter2D");
            }
            foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in previous)
            {
                if (!current.ContainsKey(pair.Key)) Send(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit2D");
            }
        }

        private static bool Near(Collider2D a, Collider2D b)
        {
            if (a.isTrigger || b.isTrigger) return false;
            if (Count(a) > Count(b))
            {
                Collider2D t = a;
                a = b;
                b = t;
            }
            Bounds ba = a.CachedBounds;
            float tolerance = 0.01f * Mathf.Max(1f, ba.size.magnitude);
            ba.Expand(tolerance * 2f);
            if (!ba.Intersects(b.CachedBounds)) return false;
            foreach (Vector2[] path in a.Paths) foreach (Vector2 p in path) if (b.DistanceTo(p) <= tolerance) return true;
            return false;
        }

        private static int Count(Collider2D c)
        {
            int count = 0;
            foreach (Vector2[] path in c.Paths) count += path.Length;
            return count;
        }

        private static void Send(Collider2D a, Collider2D b, bool trigger, string suffix)
        {
            if (trigger)
            {
                SendTo(a, "OnTrigger" + suffix, b);
                SendTo(b, "OnTrigger" + suffix, a);
                return;
            }
            SendTo(a, "OnCollision" + suffix, MakeCollision(a, b));
            SendTo(b, "OnCollision" + suffix, MakeCollision(b, a));
        }

        private static Collision2D MakeCollision(Collider2D self, Collider2D other)
        {
            Rigidbody2D rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            Vector2 relative = (ro != null ? ro.velocity : Vector2.zero) - (rs != null ? rs.velocity : Vector2.zero);
            Vector2 selfCenter = self.bounds.center;
            Vector2 point = other.bounds.ClosestPoint(selfCenter);
            Vector2 normal = (selfCenter - point).normalized;
            Collision2D collision = new Collision2D { collider = other, otherCollider = self, relativeVelocity = relative };
            collision.m_Contacts = new[] { new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = self, relativeVelocity = relative } };
            return collision;
        }

        private static void SendTo(Collider2D target, string message, object argument)
        {
            if (target == null) return;
            GameObject go = target.gameObject;
            go.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D body = target.attachedRigidbody;
            if (body != null && body.gameObject != go) body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
        }
    }
}
