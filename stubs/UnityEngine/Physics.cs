// Stand-in for the Unity engine, not the engine itself: a small 2D physics of upright boxes, with
// gravity, drag, landing on fixed colliders, contact messages and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1, gravityScale = 1, drag;

        public void AddForce(Vector2 force) => velocity += force * (Time.deltaTime / mass);
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>An upright box around the object; the offset turns with the object.</summary>
        internal (float x0, float y0, float x1, float y1) Bounds()
        {
            Vector3 centre = transform.position + transform.rotation * offset;
            return (centre.x - size.x / 2, centre.y - size.y / 2, centre.x + size.x / 2, centre.y + size.y / 2);
        }
    }

    public class Collision2D
    {
        /// <summary>
        /// Carries only the other object, where Unity's Collision2D also gives contact points and
        /// relative velocity.
        /// </summary>
        public readonly GameObject gameObject;

        internal Collision2D(GameObject other) => gameObject = other;

        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public Transform transform => collider?.transform;
    }

    public static class Physics2D
    {
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private const float Gravity = -9.81f, Skin = 0.01f;

        /// <summary>The nearest collider on the ray, one that it starts in included.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D();
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y), nearest = float.MaxValue;
            foreach (var box in Colliders())
            {
                var b = box.Bounds();
                float enter = 0, leave = distance;
                if (Slab(origin.x, direction.x / length, b.x0, b.x1, ref enter, ref leave)
                    && Slab(origin.y, direction.y / length, b.y0, b.y1, ref enter, ref leave) && enter < nearest)
                {
                    nearest = enter;
                    hit.collider = box;
                }
            }
            return hit;
        }

        /// <summary>Gravity, drag and motion for each body, landing on fixed colliders, then contact messages.</summary>
        internal static void Step()
        {
            float step = Time.deltaTime;
            List<BoxCollider2D> boxes = Colliders();
            foreach (var body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList())
            {
                body.velocity.y += Gravity * body.gravityScale * step;
                body.velocity *= Math.Max(0, 1 - body.drag * step);
                var box = body.GetComponent<BoxCollider2D>();
                float bottom = box?.Bounds().y0 ?? 0;
                body.transform.position += (Vector3)(body.velocity * step);
                if (box == null || box.isTrigger)
                    continue;
                foreach (var ground in boxes.Where(g => !g.isTrigger && g.GetComponent<Rigidbody2D>() == null))
                {
                    var g = ground.Bounds();
                    // Bodies only land on top of fixed, non-trigger boxes; nothing stops sideways
                    // motion or keeps two bodies apart, unlike Unity's solver.
                    if (body.velocity.y <= 0 && bottom >= g.y1 - Skin && Overlap(box.Bounds(), g, 0))
                    {
                        body.transform.position += new Vector3(0, g.y1 - box.Bounds().y0);
                        body.velocity.y = 0;
                    }
                }
            }

            var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null
                        || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy
                        || !Overlap(a.Bounds(), b.Bounds(), Skin) || !touching.Add((a, b)) || contacts.Contains((a, b)))
                        continue;
                    // Only Enter messages are sent; Unity also sends Stay and Exit messages.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                        Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Engine.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                        Engine.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                    }
                }
            contacts = touching;
        }

        private static List<BoxCollider2D> Colliders() => Engine.objects.Where(o => o.activeInHierarchy)
            .Select(o => o.GetComponent<BoxCollider2D>()).Where(c => c != null).ToList();

        private static bool Overlap((float x0, float y0, float x1, float y1) a, (float x0, float y0, float x1, float y1) b, float skin) =>
            a.x0 < b.x1 + skin && b.x0 < a.x1 + skin && a.y0 < b.y1 + skin && b.y0 < a.y1 + skin;

        /// <summary>Narrows [enter, leave] to where the ray lies between lo and hi on one axis.</summary>
        private static bool Slab(float origin, float direction, float lo, float hi, ref float enter, ref float leave)
        {
            if (Math.Abs(direction) < 1e-6f)
                return origin >= lo && origin <= hi;
            float a = (lo - origin) / direction, b = (hi - origin) / direction;
            enter = Math.Max(enter, Math.Min(a, b));
            leave = Math.Min(leave, Math.Max(a, b));
            return enter <= leave;
        }
    }
}
