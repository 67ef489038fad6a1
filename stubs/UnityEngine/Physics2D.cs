// Stand-in for Unity's 2D physics (Physics2D, Collider2D, CircleCollider2D, Rigidbody2D,
// RaycastHit2D): not Unity. Circles only; every overlap is a trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// No gravity or drag is applied here, while Unity pulls a dynamic body with the global
        /// gravity scaled by gravityScale.
        /// </summary>
        public Vector2 velocity;

        /// <summary>Mass 1, over the current step.</summary>
        public void AddForce(Vector2 force) => velocity += force * Time.deltaTime;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public Transform transform => collider ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static List<CircleCollider2D> colliders = new List<CircleCollider2D>();
        private static int collidersFrame = -1;

        private static IEnumerable<CircleCollider2D> Colliders(int layerMask)
        {
            if (collidersFrame != Engine.frame)
            {
                colliders = Engine.Live<CircleCollider2D>();
                collidersFrame = Engine.frame;
            }
            return colliders.Where(c => c && c.enabled && c.gameObject.activeInHierarchy && (layerMask & 1 << c.gameObject.layer) != 0);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Colliders(-1).Where(c => Vector2.Distance(c.transform.position, point) <= c.radius + radius).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius) => OverlapCircleAll(point, radius).FirstOrDefault();

        /// <summary>The nearest collider on the ray; with direction zero, the first that holds the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = -5)
        {
            var hit = new RaycastHit2D();
            var nearest = float.MaxValue;
            var d = direction.normalized;
            foreach (var c in Colliders(layerMask))
            {
                var m = origin - (Vector2)c.transform.position;
                float b = m.x * d.x + m.y * d.y, q = m.x * m.x + m.y * m.y - c.radius * c.radius, t = 0;
                if (q > 0)
                {
                    if (d == Vector2.zero || b > 0 || b * b < q)
                    {
                        continue;
                    }
                    t = -b - MathF.Sqrt(b * b - q);
                }
                if (t <= distance && t < nearest)
                {
                    hit.collider = c;
                    nearest = t;
                }
            }
            return hit;
        }

        /// <summary>
        /// Moves the bodies, then sends OnTriggerEnter2D once when two colliders start to overlap and
        /// OnTriggerStay2D each step while they do; as in Unity, one of them needs a Rigidbody2D, and
        /// colliders of the same body don't meet.
        /// </summary>
        internal static void Step()
        {
            foreach (var body in Engine.Live<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            var all = Colliders(-1).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (var i = 0; i < all.Count; i++)
            {
                for (var j = i + 1; j < all.Count; j++)
                {
                    CircleCollider2D a = all[i], b = all[j];
                    if (Vector2.Distance(a.transform.position, b.transform.position) > a.radius + b.radius
                        || a.GetComponentInParent<Rigidbody2D>() == b.GetComponentInParent<Rigidbody2D>())
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        Message(a, b, "OnTriggerEnter2D");
                    }
                    Message(a, b, "OnTriggerStay2D");
                }
            }
            // Pairs that stop overlapping are simply dropped and no OnTriggerExit2D is sent,
            // unlike in Unity.
            touching = now;
        }

        private static void Message(Collider2D a, Collider2D b, string message)
        {
            foreach (var behaviour in a.gameObject.components.OfType<MonoBehaviour>())
            {
                Engine.Send(behaviour, message, b);
            }
            foreach (var behaviour in b.gameObject.components.OfType<MonoBehaviour>())
            {
                Engine.Send(behaviour, message, a);
            }
        }
    }
}
