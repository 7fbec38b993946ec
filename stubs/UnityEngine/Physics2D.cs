// Stand-in for Unity's 2D physics, plain: bodies move by their velocity, colliders report the overlaps that begin
// (trigger or collision callbacks) and answer circle queries by layer mask. The only collision response: a solid
// collider without a body (a wall) stops a body.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public bool isKinematic;
        public float mass = 1f;
        public float drag;
        public Vector2 velocity;
        public float angularVelocity;

        /// <summary>The transform follows the body: both read and write the same place.</summary>
        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }
        /// <summary>
        /// Sets the position at once, unlike Unity, where MovePosition moves the body during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) { this.position = position; }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Force ? force / mass * Time.fixedDeltaTime : force / mass;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        [NonSerialized] Rigidbody2D body;
        public Rigidbody2D attachedRigidbody { get { return body != null ? body : (body = GetComponentInParent<Rigidbody2D>()); } }
        public Bounds bounds { get { return new Bounds(transform.position, Extent * 2); } }
        internal abstract Vector3 Extent { get; }
        /// <summary>The closest point of this collider to a point outside it.</summary>
        internal abstract Vector2 Closest(Vector2 point);
        internal abstract float Radius { get; }
        internal bool OverlapsCircle(Vector2 point, float radius)
        {
            if (Radius > 0) return (point - (Vector2)transform.position).sqrMagnitude <= (radius + Radius) * (radius + Radius);
            return (point - Closest(point)).sqrMagnitude <= radius * radius;
        }
        internal bool Overlaps(Collider2D other)
        {
            if (Radius > 0 && other.Radius > 0)
                return (transform.position - other.transform.position).sqrMagnitude < (Radius + other.Radius) * (Radius + other.Radius);
            if (Radius > 0) return ((Vector2)transform.position - other.Closest(transform.position)).sqrMagnitude < Radius * Radius;
            if (other.Radius > 0) return other.Overlaps(this);
            Bounds a = bounds, b = other.bounds;
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }
        internal override Vector3 Extent { get { return new Vector3(Radius, Radius, 0); } }
        internal override Vector2 Closest(Vector2 point)
        {
            Vector2 centre = transform.position;
            return centre + (point - centre).normalized * Radius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override float Radius { get { return 0; } }
        /// <summary>
        /// The box is its axis-aligned bounds and ignores the transform's rotation, unlike Unity,
        /// where a BoxCollider2D turns with its transform.
        /// </summary>
        internal override Vector3 Extent { get { Vector3 s = transform.lossyScale; return new Vector3(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2, 0); } }
        internal override Vector2 Closest(Vector2 point)
        {
            Bounds b = bounds;
            return new Vector2(Mathf.Clamp(point.x, b.min.x, b.max.x), Mathf.Clamp(point.y, b.min.y, b.max.y));
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        internal static void Reset()
        {
            colliders.Clear(); bodies.Clear(); touching.Clear();
            Array.Clear(ignored, 0, ignored.Length);
        }

        static bool InWorld(Collider2D c)
        {
            if (!c.enabled || !c.gameObject.activeInHierarchy) return false;
            Rigidbody2D body = c.attachedRigidbody;
            return body == null || body.simulated;
        }

        /// <summary>One step: moves the bodies, then calls the callbacks of the pairs of colliders that begin to overlap.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in bodies.ToArray())
            {
                if (!body.simulated || (body.velocity.x == 0 && body.velocity.y == 0 && body.angularVelocity == 0) || !body.gameObject.activeInHierarchy) continue;
                // Only velocity moves a body in this stub, while Unity also adds Physics2D.gravity
                // times the body's gravityScale each step.
                body.position += body.velocity * dt;
                body.velocity *= 1f / (1f + body.drag * dt);
                if (body.angularVelocity != 0) body.rotation += body.angularVelocity * dt;
            }
            var live = colliders.Where(InWorld).Select(c => (c, c.bounds, c.attachedRigidbody)).OrderBy(e => e.bounds.min.x).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var begun = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length && live[j].bounds.min.x <= live[i].bounds.max.x; j++)
                {
                    var (a, ab, abody) = live[i];
                    var (b, bb, bbody) = live[j];
                    if (ignored[a.gameObject.layer, b.gameObject.layer] || (abody == null && bbody == null) || abody == bbody) continue;
                    if (ab.min.y > bb.max.y || bb.min.y > ab.max.y || !a.Overlaps(b)) continue;
                    var pair = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    now.Add(pair);
                    if (!touching.Contains(pair)) begun.Add(pair);
                }
            touching = now;
            // Only a body against a collider that has no body gets pushed apart. Two bodies pass
            // through each other here, whereas Unity resolves contacts between dynamic bodies.
            foreach (var (a, b) in now)
            {
                if (a.isTrigger || b.isTrigger) continue;
                if (a.attachedRigidbody == null) Separate(b, a);
                else if (b.attachedRigidbody == null) Separate(a, b);
            }
            // Only the enter messages are sent, while Unity also sends the Stay and Exit messages
            // for triggers and collisions.
            foreach (var (a, b) in begun)
            {
                if (a.destroyed || b.destroyed) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter2D", b);
                    Tell(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter2D", Contact(a, b));
                    Tell(b, "OnCollisionEnter2D", Contact(b, a));
                }
            }
        }

        /// <summary>Moves a body that overlaps a solid collider out along the normal; it loses its velocity into it.</summary>
        static void Separate(Collider2D moving, Collider2D solid)
        {
            Rigidbody2D body = moving.attachedRigidbody;
            if (body.isKinematic) return;
            Vector2 centre = moving.transform.position, away = centre - solid.Closest(centre);
            float depth = moving.Radius - away.magnitude;
            if (away == Vector2.zero)
            {
                // The centre is inside: out past the whole collider.
                away = centre - (Vector2)solid.transform.position;
                depth = moving.Radius + solid.Extent.magnitude;
            }
            away = away.normalized;
            body.position += away * depth;
            body.velocity -= away * Mathf.Min(0, Vector2.Dot(body.velocity, away));
        }

        /// <summary>What the receiver learns: the other collider, and a contact whose normal points away from it.</summary>
        static Collision2D Contact(Collider2D receiver, Collider2D other)
        {
            Vector2 point = other.Closest(receiver.transform.position);
            Vector2 normal = ((Vector2)receiver.transform.position - point).normalized;
            if (normal == Vector2.zero) normal = ((Vector2)(receiver.transform.position - other.transform.position)).normalized;
            return new Collision2D { collider = other, otherCollider = receiver, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } };
        }

        static void Tell(Collider2D receiver, string message, object argument)
        {
            // Disabled behaviours get nothing here, while Unity also sends trigger and collision
            // messages to disabled MonoBehaviours.
            foreach (MonoBehaviour mb in receiver.gameObject.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled) Engine.Send(mb, message, argument);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }

        /// <summary>
        /// Here the default mask of -1 takes every layer, and minDepth and maxDepth are ignored. In
        /// Unity the default is Physics2D.DefaultRaycastLayers, which leaves out the Ignore Raycast
        /// layer, and the depths filter by z.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return colliders.Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && InWorld(c) && c.OverlapsCircle(point, radius)).ToArray();
        }
    }
}
