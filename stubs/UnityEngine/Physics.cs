// Stand-in for the engine's 2D physics (UnityEngine): colliders as boxes that turn with their
// object, gravity, bodies moved by their velocity (kinematic ones too, as the engine moves them)
// that stop at solid colliders, ray, line and circle queries, and contact messages. Plain: no
// pushing, bouncing or friction.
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

        /// <summary>The box in the world: its centre, its two axes turned with the object about z, and its half sizes along them.</summary>
        internal (Vector2 center, Vector2 u, Vector2 v, Vector2 half) Shape
        {
            get
            {
                Vector3 scale = transform.lossyScale, position = transform.position;
                Quaternion rotation = transform.rotation;
                double angle = 2 * System.Math.Atan2(rotation.z, rotation.w);
                var u = new Vector2((float)System.Math.Cos(angle), (float)System.Math.Sin(angle));
                var v = new Vector2(-u.y, u.x);
                float x = offset.x * scale.x, y = offset.y * scale.y;
                Vector2 extent = Extent;
                return (new Vector2(position.x + u.x * x + v.x * y, position.y + u.y * x + v.y * y), u, v,
                    new Vector2(System.Math.Abs(extent.x * scale.x) / 2, System.Math.Abs(extent.y * scale.y) / 2));
            }
        }

        /// <summary>Half the box's width along an axis.</summary>
        internal float Reach(Vector2 axis)
        {
            var (_, u, v, half) = Shape;
            return half.x * System.Math.Abs(Vector2.Dot(u, axis)) + half.y * System.Math.Abs(Vector2.Dot(v, axis));
        }

        public Bounds bounds
        {
            get
            {
                Vector2 center = Shape.center;
                return new Bounds(new Vector3(center.x, center.y, 0), new Vector3(Reach(Vector2.right) * 2, Reach(Vector2.up) * 2, 0));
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

        /// <summary>
        /// In this stub a circle is tested as a square with side 2·radius that turns with the
        /// object, unlike Unity's round shape. A 0.5 radius gives a 1×1 box.
        /// </summary>
        internal override Vector2 Extent => new Vector2(radius * 2, radius * 2);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        /// <summary>
        /// In this stub, mass plays no part in the step below.
        /// </summary>
        public float mass = 1;
        public float gravityScale = 1;
    }

    public class Collision2D
    {
        /// <summary>
        /// In this stub a collision carries only the other object; Unity's Collision2D also holds
        /// contact points and relative velocity.
        /// </summary>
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
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Passing false does not remove an ignored pair in this stub. In Unity, false turns
        /// collision between the layers back on.
        /// </summary>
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
                var (center, u, v, half) = collider.Shape;
                Vector2 from = origin - center;
                float enter = 0, exit = distance;
                if (Slab(Vector2.Dot(from, u), Vector2.Dot(direction, u), -half.x, half.x, ref enter, ref exit)
                    && Slab(Vector2.Dot(from, v), Vector2.Dot(direction, v), -half.y, half.y, ref enter, ref exit) && enter < nearest.distance)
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
                var (center, u, v, half) = c.Shape;
                float x = Vector2.Dot(point - center, u), y = Vector2.Dot(point - center, v);
                float dx = x - System.Math.Clamp(x, -half.x, half.x), dy = y - System.Math.Clamp(y, -half.y, half.y);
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

        /// <summary>How far apart two boxes may be and still touch.</summary>
        const float Skin = 1e-4f;

        /// <summary>The axes on which two boxes are tested: the sides of each.</summary>
        static Vector2[] Axes(Collider2D a, Collider2D b)
        {
            var (_, ua, va, _) = a.Shape;
            var (_, ub, vb, _) = b.Shape;
            return new[] { ua, va, ub, vb };
        }

        /// <summary>Whether two boxes overlap or touch.</summary>
        static bool Touch(Collider2D a, Collider2D b)
        {
            Vector2 between = b.Shape.center - a.Shape.center;
            return Axes(a, b).All(n => System.Math.Abs(Vector2.Dot(between, n)) <= a.Reach(n) + b.Reach(n) + Skin);
        }

        /// <summary>How far box a can move along a unit direction, up to distance, before it would overlap box b.
        /// A box that only touches b, or already overlaps it, is not stopped by it.</summary>
        static float Free(Collider2D a, Vector2 direction, float distance, Collider2D b)
        {
            Vector2 between = b.Shape.center - a.Shape.center;
            float enter = float.MinValue, exit = float.MaxValue;
            foreach (Vector2 n in Axes(a, b))
            {
                float gap = Vector2.Dot(between, n), reach = a.Reach(n) + b.Reach(n), speed = Vector2.Dot(direction, n);
                if (System.Math.Abs(speed) < 1e-6f)
                {
                    if (System.Math.Abs(gap) >= reach - Skin)
                    {
                        return distance;
                    }
                    continue;
                }
                float t1 = (gap - reach) / speed, t2 = (gap + reach) / speed;
                enter = System.Math.Max(enter, System.Math.Min(t1, t2));
                exit = System.Math.Min(exit, System.Math.Max(t1, t2));
            }
            return enter >= -Skin && enter < exit - Skin && enter < distance ? System.Math.Max(enter, 0) : distance;
        }

        static bool Within(Transform transform, Transform root) =>
            transform == root || transform.parent != null && Within(transform.parent, root);

        /// <summary>Moves a non-kinematic body along x, then y, each cut where one of its solid boxes would overlap a solid box outside its hierarchy.</summary>
        static void Move(Rigidbody2D body, Vector2 move, List<Collider2D> solids)
        {
            List<Collider2D> own = solids.Where(c => c.body == body).ToList();
            List<Collider2D> others = solids.Where(c => !Within(c.transform, body.transform)).ToList();
            foreach (Vector2 axis in new[] { Vector2.right, Vector2.up })
            {
                float along = Vector2.Dot(move, axis), distance = System.Math.Abs(along);
                if (distance == 0)
                {
                    continue;
                }
                Vector2 direction = axis * System.Math.Sign(along);
                float free = distance;
                foreach (Collider2D mine in own)
                {
                    foreach (Collider2D other in others.Where(o => !ignoredLayers.Contains((mine.gameObject.layer, o.gameObject.layer))))
                    {
                        free = System.Math.Min(free, Free(mine, direction, free, other));
                    }
                }
                body.transform.position += (Vector3)(direction * free);
                if (free < distance)
                {
                    body.velocity = axis.x != 0 ? new Vector2(0, body.velocity.y) : new Vector2(body.velocity.x, 0);
                }
            }
        }

        /// <summary>Pulls and moves the bodies, then sends the contact messages of pairs that start or stop overlapping.</summary>
        internal static void Step(float deltaTime)
        {
            List<Collider2D> solids = Live().Where(c => !c.isTrigger).ToList();
            foreach (Rigidbody2D body in Engine.SceneComponents(typeof(Rigidbody2D)).Cast<Rigidbody2D>())
            {
                if (body.isKinematic)
                {
                    body.transform.position += (Vector3)(body.velocity * deltaTime);
                    continue;
                }
                body.velocity += gravity * (body.gravityScale * deltaTime);
                Move(body, body.velocity * deltaTime, solids);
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
                        || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)) || !Touch(a, b))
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
                    // In this stub, only pairs that include a trigger get an exit message. Unity
                    // also sends OnCollisionExit2D for solid pairs, and Stay messages, which this
                    // stub never sends.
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
