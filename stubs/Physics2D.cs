// Stand-in for the Unity engine: the plainest 2D physics (velocity, gravity, landing on boxes, friction, raycasts).
using System;

namespace UnityEngine
{
    public enum ForceMode2D { Impulse }

    [Flags]
    public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;
        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }
        /// <summary>
        /// Adds the force straight to velocity, which Unity's impulse does only for a body of mass
        /// 1, since there is no mass here.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;

        // One frame: gravity, velocity, then landing on the top of a non-trigger box the bottom passed.
        internal void Step(float dt)
        {
            velocity.y -= 9.81f * gravityScale * dt;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            var own = Array.Find(gameObject.GetComponents<Collider2D>(), c => !c.isTrigger);
            var (min, max) = own != null ? own.Box() : ((Vector2)transform.position, (Vector2)transform.position);
            var pos = transform.position;
            float bottom = min.y, next = bottom + velocity.y * dt, dx = velocity.x * dt, land = float.NegativeInfinity;
            if (velocity.y <= 0)
                foreach (var c in Physics2D.Colliders())
                {
                    // Only the tops of box colliders stop a fall, while Unity also pushes bodies
                    // out sideways and from below and collides with other shapes.
                    if (!(c is BoxCollider2D) || c.transform.IsChildOf(transform)) continue;
                    var (cmin, cmax) = c.Box();
                    if (cmax.y <= bottom + 1e-4f && cmax.y >= next && cmax.x >= min.x + dx && cmin.x <= max.x + dx && cmax.y > land) land = cmax.y;
                }
            if (land > float.NegativeInfinity)
            {
                velocity.y = 0;
                next = land;
                // Resting on a box: friction (Unity's default 0.4) slows the slide after this frame's move.
                velocity.x -= Math.Sign(velocity.x) * Math.Min(Math.Abs(velocity.x), 0.4f * 9.81f * gravityScale * dt);
            }
            transform.position = new Vector3(pos.x + dx, pos.y + next - bottom, pos.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 Center => transform.position + Vector3.Scale(transform.lossyScale, offset);
        internal virtual Vector2 Half => Vector2.zero;
        internal (Vector2 min, Vector2 max) Box() => (Center - Half, Center + Half);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y)) / 2; } }
    }

    // A touch reported by the host: collider is the other object's, otherCollider the receiver's own.
    public class Collision2D
    {
        /// <summary>
        /// otherCollider is dropped, so only collider can be read, while Unity's Collision2D also
        /// exposes otherCollider.
        /// </summary>
        public Collision2D(Collider2D collider, Collider2D otherCollider) { this.collider = collider; }
        public Collider2D collider { get; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        internal static System.Collections.Generic.IEnumerable<Collider2D> Colliders()
        {
            foreach (var g in World.objects.ToArray())
                if (g.activeInHierarchy && !g.isAsset)
                    foreach (var c in g.comps)
                        if (c is Collider2D col && col.enabled && !col.isTrigger) yield return col;
        }

        // The nearest non-trigger collider the ray crosses (one it starts inside is hit at distance 0).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var d = direction.normalized;
            var hit = new RaycastHit2D { distance = distance };
            // Colliders() leaves out triggers, so no ray hits one, while Unity's raycasts hit
            // triggers by default.
            foreach (var c in Colliders())
            {
                float t = Slab(origin, d, c.Box());
                if (t >= 0 && t <= hit.distance && (hit.collider == null || t < hit.distance))
                    hit = new RaycastHit2D { collider = c, distance = t };
            }
            if (hit.collider == null) hit.distance = 0;
            return hit;
        }

        static float Slab(Vector2 o, Vector2 d, (Vector2 min, Vector2 max) b)
        {
            float t0 = 0, t1 = float.PositiveInfinity;
            if (!Axis(o.x, d.x, b.min.x, b.max.x, ref t0, ref t1) || !Axis(o.y, d.y, b.min.y, b.max.y, ref t0, ref t1)) return -1;
            return t0;
        }

        static bool Axis(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (d == 0) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) (a, b) = (b, a);
            t0 = Math.Max(t0, a);
            t1 = Math.Min(t1, b);
            return t0 <= t1;
        }
    }
}
