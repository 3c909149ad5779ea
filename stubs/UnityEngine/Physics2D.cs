// Stand-in for Unity's 2D physics (not Unity itself): rigidbodies move by their velocity, box and
// circle colliders touch when their shapes overlap (scale ignored), and Raycast finds the nearest.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 center => (Vector2)transform.position + offset;
        internal abstract bool Contains(Vector2 point);
        // Distance along the unit direction at which the ray enters the shape, or null.
        internal abstract float? Enter(Vector2 origin, Vector2 direction);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 min => center - size / 2;
        internal Vector2 max => center + size / 2;
        internal override bool Contains(Vector2 p) => p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y;
        internal override float? Enter(Vector2 o, Vector2 d)
        {
            float near = 0, far = float.PositiveInfinity;
            if (!Slab(o.x, d.x, min.x, max.x, ref near, ref far) || !Slab(o.y, d.y, min.y, max.y, ref near, ref far)) return null;
            return near;
        }
        static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Contains(Vector2 p) => (p - center).magnitude < radius;
        internal override float? Enter(Vector2 o, Vector2 d)
        {
            var m = o - center;
            float b = m.x * d.x + m.y * d.y, c = m.x * m.x + m.y * m.y - radius * radius;
            float discriminant = b * b - c;
            if (discriminant < 0) return null;
            float t = -b - (float)Math.Sqrt(discriminant);
            return t >= 0 ? t : (float?)null;
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0 };
        /// <summary>Unknown names get the next user layer, from 8 up.</summary>
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for an unknown name; here the first two unknown names get 8 and 9.
            if (!layers.TryGetValue(layerName, out var layer)) layers[layerName] = layer = Math.Max(8, layers.Values.Max() + 1);
            return layer;
        }
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public static class Physics2D
    {
        internal static readonly Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        static List<Collider2D> Colliders() => Host.Find<Collider2D>().Where(c => c.enabled).ToList();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var d = direction / direction.magnitude;
            var hit = new RaycastHit2D();
            foreach (var c in Colliders())
            {
                // Colliders that contain the origin are skipped; Unity's default reports them as
                // hits at distance 0.
                if ((layerMask & 1 << c.gameObject.layer) == 0 || c.Contains(origin)) continue;
                var t = c.Enter(origin, d);
                if (t != null && t <= distance && (hit.collider == null || t < hit.distance)) hit = new RaycastHit2D { collider = c, distance = t.Value };
            }
            return hit;
        }

        /// <summary>Moves every rigidbody, then sends the trigger and collision messages of this frame.</summary>
        internal static void Simulate()
        {
            // Only velocity moves a body: there is no gravity, no drag and no pushing apart of
            // solid colliders, unlike Unity.
            foreach (var body in Host.Find<Rigidbody2D>().ToList())
                body.transform.position += (Vector3)(body.velocity * Host.FrameTime);

            var colliders = Colliders();
            var touching = new List<(Collider2D, Collider2D)>();
            // Pairs without any Rigidbody2D are tested too; Unity sends contact messages only when
            // the pair has one.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].gameObject != colliders[j].gameObject && Overlap(colliders[i], colliders[j]))
                        touching.Add((colliders[i], colliders[j]));

            foreach (var pair in contacts.Keys.Except(touching).ToList())
            {
                // A trigger pair that parts sends nothing here, while Unity sends OnTriggerExit2D.
                if (!contacts[pair]) Both(pair, "OnCollisionExit2D", true);
                contacts.Remove(pair);
            }
            foreach (var pair in touching)
            {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                if (!contacts.ContainsKey(pair))
                {
                    contacts[pair] = trigger;
                    Both(pair, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", !trigger);
                }
                // Unity also sends OnCollisionStay2D to touching solid pairs.
                if (trigger) Both(pair, "OnTriggerStay2D", false);
            }
        }

        static void Both((Collider2D a, Collider2D b) pair, string message, bool collision)
        {
            if (!pair.a.gameObject.destroyed) Host.Send(pair.a.gameObject, message, collision ? new Collision2D { collider = pair.b } : (object)pair.b);
            if (!pair.b.gameObject.destroyed) Host.Send(pair.b.gameObject, message, collision ? new Collision2D { collider = pair.a } : (object)pair.a);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb) return (ca.center - cb.center).magnitude < ca.radius + cb.radius;
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
                return ba.min.x < bb.max.x && bb.min.x < ba.max.x && ba.min.y < bb.max.y && bb.min.y < ba.max.y;
            var box = a as BoxCollider2D ?? (BoxCollider2D)b;
            var circle = a as CircleCollider2D ?? (CircleCollider2D)b;
            var closest = new Vector2(Math.Clamp(circle.center.x, box.min.x, box.max.x), Math.Clamp(circle.center.y, box.min.y, box.max.y));
            return (closest - circle.center).magnitude < circle.radius;
        }
    }
}
