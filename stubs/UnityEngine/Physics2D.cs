// Stand-in for the Unity engine (UnityEngine): plain 2D physics (bodies moved by velocity, forces
// and gravity; trigger enter between boxes and circles, unscaled, unrotated) and the 3D colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<long> s_Touching = new HashSet<long>();

        internal static void Reset()
        {
            gravity = new Vector2(0, -9.81f);
            s_Touching.Clear();
        }

        struct Shape
        {
            public Collider2D collider; public Rigidbody2D body; public Vector2 center, half; public float radius, minX, maxX; public bool circle;
        }

        /// One step: move the bodies, then send OnTriggerEnter2D for trigger pairs that start to overlap.
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Engine.bodies.ToArray())
                if (!body.destroyed && body.gameObject.Live()) body.Integrate(dt);

            var shapes = new List<Shape>();
            foreach (Collider2D c in Engine.colliders)
            {
                if (c.destroyed || !c.enabled || !c.gameObject.Live()) continue;
                var s = new Shape { collider = c, body = c.gameObject.GetComponentInParent<Rigidbody2D>(), center = (Vector2)c.transform.position + c.offset };
                if (c is CircleCollider2D circle) { s.circle = true; s.radius = circle.radius; }
                else if (c is BoxCollider2D box) s.half = box.size / 2;
                float extent = s.circle ? s.radius : s.half.x;
                s.minX = s.center.x - extent;
                s.maxX = s.center.x + extent;
                shapes.Add(s);
            }

            var touching = new HashSet<long>();
            var entered = new List<KeyValuePair<Collider2D, Collider2D>>();
            // Sweep along x: only pairs whose x extents overlap are tested.
            Shape[] all = shapes.ToArray();
            Array.Sort(all, (p, q) => p.minX.CompareTo(q.minX));
            for (int i = 0; i < all.Length; i++)
            {
                ref Shape a = ref all[i];
                for (int j = i + 1; j < all.Length && all[j].minX < a.maxX; j++)
                {
                    ref Shape b = ref all[j];
                    // Pairs with no trigger are skipped, so solid colliders neither block each
                    // other nor get OnCollisionEnter2D here, unlike Unity, which resolves such
                    // contacts and sends collision messages.
                    if (!a.collider.isTrigger && !b.collider.isTrigger) continue;
                    if ((object)a.body == null && (object)b.body == null || ReferenceEquals(a.body, b.body)) continue;
                    if (!Overlap(ref a, ref b)) continue;
                    long key = a.collider.id < b.collider.id ? ((long)a.collider.id << 32) | (uint)b.collider.id : ((long)b.collider.id << 32) | (uint)a.collider.id;
                    touching.Add(key);
                    if (!s_Touching.Contains(key)) entered.Add(new KeyValuePair<Collider2D, Collider2D>(a.collider, b.collider));
                }
            }
            // Pairs that stop touching are simply dropped with no message, unlike Unity, which
            // sends OnTriggerExit2D (and OnTriggerStay2D while they touch).
            s_Touching = touching;
            foreach (KeyValuePair<Collider2D, Collider2D> pair in entered)
            {
                if (pair.Key == null || pair.Value == null) continue;
                Engine.SendTrigger(pair.Key.gameObject, pair.Value);
                Engine.SendTrigger(pair.Value.gameObject, pair.Key);
            }
        }

        static bool Overlap(ref Shape a, ref Shape b)
        {
            if (a.circle && b.circle) return (a.center - b.center).sqrMagnitude < (a.radius + b.radius) * (a.radius + b.radius);
            if (!a.circle && !b.circle)
                return Math.Abs(a.center.x - b.center.x) < a.half.x + b.half.x && Math.Abs(a.center.y - b.center.y) < a.half.y + b.half.y;
            Shape box = a.circle ? b : a, circle = a.circle ? a : b;
            var nearest = new Vector2(Mathf.Clamp(circle.center.x, box.center.x - box.half.x, box.center.x + box.half.x),
                                      Mathf.Clamp(circle.center.y, box.center.y - box.half.y, box.center.y + box.half.y));
            return (circle.center - nearest).sqrMagnitude < circle.radius * circle.radius;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1;
        public float mass = 1;
        public float drag;
        Vector2 m_Force;

        /// Applied at the next physics step as velocity += force / mass * dt.
        public void AddForce(Vector2 force) { m_Force += force; }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + m_Force / mass) * dt;
                if (drag > 0) velocity *= 1f / (1f + drag * dt);
            }
            m_Force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }
}
