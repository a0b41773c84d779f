// Stand-in for the engine's 2D physics (UnityEngine): colliders as boxes, bodies moved by their
// velocity (kinematic ones too, as the engine moves them), ray, line and circle queries, and
// contact messages. Plain: no gravity and no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal override void EnabledChanged()
        {
            if (!enabled)
            {
                Physics2D.EndContacts(this);
            }
        }

        internal virtual Vector2 Extent => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale, position = transform.position;
                Vector2 extent = Extent;
                return new Bounds(new Vector3(position.x + offset.x * scale.x, position.y + offset.y * scale.y, 0),
                    new Vector3(System.Math.Abs(extent.x * scale.x), System.Math.Abs(extent.y * scale.y), 0));
            }
        }

        internal Rigidbody2D body => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Extent => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Extent => new Vector2(radius * 2, radius * 2);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float mass = 1;
        public float gravityScale = 1;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public float distance;
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers.Add((layer1, layer2));
                ignoredLayers.Add((layer2, layer1));
            }
        }

        static IEnumerable<Collider2D> Live() =>
            Engine.SceneComponents(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled);

        static IEnumerable<Collider2D> InMask(int layerMask) => Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);

        /// <summary>The nearest box that the ray meets within the distance; a ray that starts inside a box meets it at 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var nearest = new RaycastHit2D { distance = float.MaxValue };
            foreach (Collider2D collider in InMask(layerMask))
            {
                Bounds b = collider.bounds;
                float enter = 0, exit = distance;
                if (Slab(origin.x, direction.x, b.min.x, b.max.x, ref enter, ref exit)
                    && Slab(origin.y, direction.y, b.min.y, b.max.y, ref enter, ref exit) && enter < nearest.distance)
                {
                    nearest = new RaycastHit2D { distance = enter, collider = collider };
                }
            }
            return nearest.collider == null ? default : nearest;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (direction == 0)
            {
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            enter = System.Math.Max(enter, System.Math.Min(t1, t2));
            exit = System.Math.Min(exit, System.Math.Max(t1, t2));
            return enter <= exit;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Vector2 line = end - start;
            float length = (float)System.Math.Sqrt(line.x * line.x + line.y * line.y);
            return Raycast(start, length == 0 ? Vector2.right : line * (1 / length), length, layerMask);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return InMask(layerMask).FirstOrDefault(c =>
            {
                Bounds b = c.bounds;
                float dx = point.x - System.Math.Clamp(point.x, b.min.x, b.max.x), dy = point.y - System.Math.Clamp(point.y, b.min.y, b.max.y);
                return dx * dx + dy * dy <= radius * radius;
            });
        }

        internal static void EndContacts(Collider2D collider)
        {
            contacts.RemoveWhere(pair => pair.Item1 == (object)collider || pair.Item2 == (object)collider);
        }

        internal static void Reset()
        {
            ignoredLayers.Clear();
            contacts.Clear();
        }

        /// <summary>Moves the bodies, then sends the contact messages of pairs that start or stop overlapping.</summary>
        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody2D body in Engine.SceneComponents(typeof(Rigidbody2D)).Cast<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * deltaTime);
            }

            List<Collider2D> colliders = Live().ToList();
            var bodies = colliders.ToDictionary(c => c, c => c.body);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = bodies[a], bodyB = bodies[b];
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB
                        || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)) || !a.bounds.Overlaps(b.bounds))
                    {
                        continue;
                    }
                    now.Add((a, b));
                }
            }

            foreach ((Collider2D a, Collider2D b) in contacts.Except(now).ToList())
            {
                contacts.Remove((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, b, "OnTriggerExit2D");
                }
            }
            foreach ((Collider2D a, Collider2D b) in now.Except(contacts).ToList())
            {
                if (!a.gameObject.live || !b.gameObject.live || !a.enabled || !b.enabled)
                {
                    continue;
                }
                contacts.Add((a, b));
                Send(a, b, a.isTrigger || b.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
            }
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            bool collision = message == "OnCollisionEnter2D";
            foreach ((Collider2D to, Collider2D other) in new[] { (a, b), (b, a) })
            {
                if (to.gameObject.live)
                {
                    to.gameObject.SendMessage(message, collision ? new Collision2D { gameObject = other.gameObject } : other);
                }
            }
        }
    }
}
