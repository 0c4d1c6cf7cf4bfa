// Stand-in for the Unity engine's physics: box and sphere colliders (and the 2D kinds in the XY
// plane) tested for overlap in world space, trigger messages where one side has a rigidbody and
// one collider is a trigger, 2D collision messages, OverlapSphere, and 2D impulses. Only what the
// project and the example call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity physics just far enough for overlap tests. Colliders become world-space boxes
    /// or spheres, Simulate moves 2D bodies by their velocity and sends enter messages for pairs
    /// that start to overlap, and OverlapSphere queries 3D colliders.
    /// </summary>
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        internal abstract Shape WorldShape();
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Shape WorldShape() => Shape.Box(transform, size, false);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Shape WorldShape() => Shape.Sphere(transform, radius, false);
    }

    /// <summary>
    /// Unlike Unity's Rigidbody, this never moves its object or applies gravity, and it only marks
    /// a collider as having a body for trigger messages.
    /// </summary>
    public class Rigidbody : Component
    {
    }

    public abstract class Collider2D : Collider
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Shape WorldShape() => Shape.Box(transform, size, true);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Shape WorldShape() => Shape.Sphere(transform, radius, true);
    }

    public enum ForceMode2D
    {
        Impulse,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;

        /// <summary>
        /// Adds the force straight to velocity, as Unity's impulse does for the default mass of 1.
        /// There is no mass here, and unlike Unity's Rigidbody2D, no gravity.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    internal struct Shape
    {
        bool sphere;
        Vector3 c, half;
        Vector3[] axes;
        float r;

        internal static Shape Box(Transform t, Vector3 size, bool flat)
        {
            var s = t.lossyScale;
            var half = new Vector3(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2, flat ? 1e4f : Math.Abs(size.z * s.z) / 2);
            return new Shape { c = Flat(t.position, flat), half = half, axes = new[] { t.right, t.up, t.forward } };
        }

        internal static Shape Sphere(Transform t, float radius, bool flat)
        {
            var s = t.lossyScale;
            return Sphere(Flat(t.position, flat), radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))));
        }

        internal static Shape Sphere(Vector3 center, float radius) => new Shape { sphere = true, c = center, r = radius };

        static Vector3 Flat(Vector3 v, bool flat) => flat ? new Vector3(v.x, v.y, 0) : v;
        float Half(int i) => i == 0 ? half.x : i == 1 ? half.y : half.z;

        internal bool Overlaps(Shape o)
        {
            if (sphere && o.sphere) return Vector3.Distance(c, o.c) <= r + o.r;
            if (sphere) return o.Overlaps(this);
            if (o.sphere) return Vector3.Distance(o.c, Closest(o.c)) <= o.r;
            // Separating axes of two turned boxes.
            var t = o.c - c;
            var test = new List<Vector3>(axes.Concat(o.axes));
            foreach (var a in axes)
            {
                foreach (var b in o.axes) test.Add(Vector3.Cross(a, b));
            }
            foreach (var l in test.Where(l => l.magnitude > 1e-4f))
            {
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++)
                {
                    ra += Math.Abs(Vector3.Dot(axes[i], l)) * Half(i);
                    rb += Math.Abs(Vector3.Dot(o.axes[i], l)) * o.Half(i);
                }
                if (Math.Abs(Vector3.Dot(t, l)) > ra + rb) return false;
            }
            return true;
        }

        Vector3 Closest(Vector3 p)
        {
            var q = c;
            for (int i = 0; i < 3; i++)
            {
                q += axes[i] * Mathf.Clamp(Vector3.Dot(p - c, axes[i]), -Half(i), Half(i));
            }
            return q;
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var probe = Shape.Sphere(position, radius);
            return Engine.Hierarchy().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider>())
                .Where(c => c.enabled && !(c is Collider2D) && c.WorldShape().Overlaps(probe)).ToArray();
        }

        /// <summary>
        /// Moves the 2D bodies, then sends the enter messages of the overlaps that begin this frame.
        /// </summary>
        internal static void Simulate(List<GameObject> active)
        {
            foreach (var body in active.SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
            {
                var t = body.transform;
                t.position += (Vector3)body.velocity * Time.deltaTime;
                t.rotation = Quaternion.Euler(0, 0, body.angularVelocity * Time.deltaTime) * t.rotation;
            }
            var colliders = active.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled)
                .Select(c => (c, body: c is Collider2D ? (Component)c.GetComponentInParent<Rigidbody2D>() : c.GetComponentInParent<Rigidbody>()))
                .ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                if (colliders[i].body == null) continue;
                var shape = colliders[i].c.WorldShape();
                for (int j = 0; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if (j == i || (b.body != null && j < i) || ReferenceEquals(a.body, b.body) || (a.c is Collider2D) != (b.c is Collider2D)) continue;
                    if (shape.Overlaps(b.c.WorldShape())) now.Add((a.c, b.c));
                }
            }
            var bodies = colliders.ToDictionary(q => q.c, q => q.body);
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                if (a.destroyed || b.destroyed) continue;
                Enter(a, b, bodies[a]);
                Enter(b, a, bodies[b]);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Enter(Collider self, Collider other, Component body)
        {
            var targets = new List<GameObject> { self.gameObject };
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var g in targets)
            {
                // Only enter messages are sent, and two solid 3D colliders get none. Unity also
                // sends stay and exit messages, and OnCollisionEnter for 3D contacts.
                if (self.isTrigger || other.isTrigger) Engine.SendToObject(g, self is Collider2D ? "OnTriggerEnter2D" : "OnTriggerEnter", other);
                else if (self is Collider2D) Engine.SendToObject(g, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
            }
        }
    }
}
