// Stand-ins for Unity's 2-D physics, kept plain: bodies move by their velocity (forces and gravity
// added at the step), a dynamic body stops at solid colliders, a body moved by MovePosition carries the
// dynamic bodies that stand on it, colliders are boxes from position and size, raycasts test those
// boxes, and a hinge's motor turns it within its limits. No other contact solving: contacts come from
// the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        public float rotation;
        public float gravityScale = 1;
        public float mass = 1;
        Vector2 force;
        Vector2? moveTo;
        float? turnTo;

        public Vector2 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector2 f) { force += f; }

        public void MovePosition(Vector2 p) { moveTo = p; }

        public void MoveRotation(float angle) { turnTo = angle; }

        internal void Step(float dt)
        {
            velocity += force / mass * dt;
            force = Vector2.zero;
            if (bodyType == RigidbodyType2D.Dynamic) velocity += Physics2D.gravity * gravityScale * dt;
            if (moveTo.HasValue) Carry(moveTo.Value - position);
            else if (bodyType != RigidbodyType2D.Static)
            {
                Collider2D own = GetComponent<Collider2D>();
                bool solid = bodyType == RigidbodyType2D.Dynamic && own != null && own.enabled && !own.isTrigger;
                List<Collider2D> others = solid ? Engine.Live<Collider2D>() : new List<Collider2D>();
                if (!Move(new Vector2(velocity.x * dt, 0), own, others)) velocity.x = 0;
                if (!Move(new Vector2(0, velocity.y * dt), own, others)) velocity.y = 0;
            }
            if (turnTo.HasValue) rotation = turnTo.Value;
            moveTo = null;
            turnTo = null;
        }

        /// <summary>
        /// Dropped where the collider would come to overlap one of the others (active objects'
        /// colliders) that is enabled and solid and that it did not overlap before.
        /// </summary>
        bool Move(Vector2 step, Collider2D own, List<Collider2D> others)
        {
            Vector2 from = position;
            position = from + step;
            foreach (Collider2D c in others)
                if (c.enabled && !c.isTrigger && c.gameObject != gameObject && Overlap(own.bounds, c.bounds) && !Overlap(own.BoundsAt(from), c.bounds))
                {
                    position = from;
                    return false;
                }
            return true;
        }

        /// <summary>
        /// Moves the body, and by the same step each dynamic body whose enabled solid collider stands
        /// on its enabled solid collider: its bottom on this top (or up to the rise below it), within
        /// 0.05, and overlapping it along x.
        /// </summary>
        void Carry(Vector2 step)
        {
            Collider2D own = GetComponent<Collider2D>();
            if (own != null && own.enabled && !own.isTrigger)
                foreach (Rigidbody2D rider in Engine.Live<Rigidbody2D>())
                {
                    Collider2D c = rider.GetComponent<Collider2D>();
                    if (rider == this || rider.bodyType != RigidbodyType2D.Dynamic || c == null || !c.enabled || c.isTrigger) continue;
                    float gap = c.bounds.min.y - own.bounds.max.y;
                    if (gap > -0.05f && gap < System.Math.Max(step.y, 0) + 0.05f && c.bounds.min.x < own.bounds.max.x && c.bounds.max.x > own.bounds.min.x)
                        rider.position += step;
                }
            position += step;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = Vector2.one;

        public Bounds bounds { get { return BoundsAt(transform.position); } }

        internal Bounds BoundsAt(Vector2 position) { return new Bounds(position + offset, size); }
    }

    public class BoxCollider2D : Collider2D { }

    public class CapsuleCollider2D : Collider2D { }

    public class Collision2D
    {
        public Collision2D(Collider2D collider) { this.collider = collider; }

        public Collider2D collider { get; }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>
        /// The first enabled collider of an active object on those layers that the segment touches,
        /// one it starts inside included.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = ~4)
        {
            Vector2 d = direction.normalized * distance;
            var best = new RaycastHit2D { distance = float.MaxValue };
            foreach (Collider2D c in Engine.Live<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float enter = 0, exit = 1;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref enter, ref exit)) continue;
                if (!Slab(origin.y, d.y, b.min.y, b.max.y, ref enter, ref exit)) continue;
                if (enter * distance < best.distance) best = new RaycastHit2D { collider = c, distance = enter * distance };
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (System.Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            enter = System.Math.Max(enter, System.Math.Min(t1, t2));
            exit = System.Math.Min(exit, System.Math.Max(t1, t2));
            return enter <= exit;
        }
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public struct JointAngleLimits2D
    {
        public float min;
        public float max;
    }

    public class HingeJoint2D : Behaviour
    {
        public JointMotor2D motor;
        public JointAngleLimits2D limits;

        public float jointAngle { get; private set; }

        internal void Step(float dt)
        {
            jointAngle = Mathf.Clamp(jointAngle + motor.motorSpeed * dt, limits.min, limits.max);
        }
    }
}
