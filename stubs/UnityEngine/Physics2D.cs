// Stand-in for the Unity engine (not Unity itself): plain 2D physics. Dynamic bodies fall and rest
// on solid colliders that are not dynamic; boxes and capsules are treated as boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public bool simulated = true;
        public float mass = 1;
        public float gravityScale = 1;
        public Vector2 velocity;
        internal Vector2 force;
        internal Vector2? target;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>Moves the body in the next physics step.</summary>
        public void MovePosition(Vector2 position) => target = position;

        /// <summary>A force over the next physics step.</summary>
        public void AddForce(Vector2 force) => this.force += force;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collision2D
    {
        internal Collision2D(GameObject gameObject) => this.gameObject = gameObject;

        public GameObject gameObject { get; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Rigidbody2D Body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }

        /// <summary>Takes part only while enabled, active, and its rigidbody, if any, is simulated.</summary>
        internal bool Live => enabled && gameObject.activeInHierarchy && Body?.simulated != false;

        /// <summary>Half the width and height of the shape around its rounded part.</summary>
        internal virtual Vector2 Core => Vector2.zero;
        internal virtual float Round => 0;

        /// <summary>
        /// Contact is measured from the positions at call time here, while Unity reports the
        /// contacts found in the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D collider) => Live && collider.Live && Physics2D.Touch(this, collider);

        public bool IsTouchingLayers(int layerMask) =>
            Live && Physics2D.Colliders().Any(c => c != this && (layerMask & 1 << c.gameObject.layer) != 0 && Physics2D.Touch(this, c));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Core => size * 0.5f;
    }

    public class CapsuleCollider2D : BoxCollider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Round => radius;
    }

    public static class Physics2D
    {
        const float Skin = 0.01f;
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static IEnumerable<Collider2D> Colliders() =>
            GameObject.all.SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.Live);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Gap(point, Vector2.zero, c) <= radius).ToArray();

        /// <summary>The distance between the two shapes' cores, less their rounded parts.</summary>
        static float Gap(Vector2 center, Vector2 core, Collider2D other)
        {
            Vector2 d = center - (Vector2)other.transform.position;
            float x = Math.Max(0, Math.Abs(d.x) - core.x - other.Core.x), y = Math.Max(0, Math.Abs(d.y) - core.y - other.Core.y);
            return (float)Math.Sqrt(x * x + y * y) - other.Round;
        }

        internal static bool Touch(Collider2D a, Collider2D b) => Gap(a.transform.position, a.Core, b) - a.Round <= Skin;

        internal static void Step(float dt)
        {
            var colliders = Colliders().ToList();
            foreach (var body in GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null && b.simulated))
            {
                if (body.target is Vector2 target) body.position = target;
                body.target = null;
                // Kinematic and Static bodies are moved only by MovePosition here. Unity also
                // moves a Kinematic body by its velocity.
                if (body.bodyType != RigidbodyType2D.Dynamic) continue;
                body.velocity += (gravity * body.gravityScale + body.force * (1 / body.mass)) * dt;
                body.force = Vector2.zero;
                body.position += body.velocity * dt;
                foreach (var own in colliders.Where(c => !c.isTrigger && c.Body == body))
                    foreach (var solid in colliders.Where(c => !c.isTrigger && c.Body?.bodyType != RigidbodyType2D.Dynamic))
                        PushOut(body, own, solid);
            }

            var touching = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.Body != null || b.Body != null) && a.Body != b.Body && Touch(a, b)) touching.Add((a, b));
                }
            foreach (var (a, b) in touching)
            {
                bool begins = !contacts.Contains((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    // Triggers get only OnTriggerEnter2D here, and no pair ever gets an Exit
                    // message. Unity also sends OnTriggerStay2D, OnTriggerExit2D and
                    // OnCollisionExit2D.
                    if (!begins) continue;
                    Tell(a, "OnTriggerEnter2D", b);
                    Tell(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    string message = begins ? "OnCollisionEnter2D" : "OnCollisionStay2D";
                    Tell(a, message, new Collision2D(b.gameObject));
                    Tell(b, message, new Collision2D(a.gameObject));
                }
            }
            contacts = new HashSet<(Collider2D, Collider2D)>(touching);
        }

        /// <summary>Moves the body out of the solid along the shallower axis and stops it on that axis.</summary>
        static void PushOut(Rigidbody2D body, Collider2D own, Collider2D solid)
        {
            Vector2 d = (Vector2)own.transform.position - (Vector2)solid.transform.position;
            // A circle's radius is added on both axes, so it is pushed out as if it were a square
            // of that half-size. Near corners this happens sooner than Unity's true circle
            // contact.
            Vector2 reach = own.Core + solid.Core + new Vector2(1, 1) * (own.Round + solid.Round);
            float x = reach.x - Math.Abs(d.x), y = reach.y - Math.Abs(d.y);
            if (x <= 0 || y <= 0) return;
            if (x < y)
            {
                body.position += new Vector2(Math.Sign(d.x) * x, 0);
                if (body.velocity.x * d.x < 0) body.velocity.x = 0;
            }
            else
            {
                body.position += new Vector2(0, Math.Sign(d.y) * y);
                if (body.velocity.y * d.y < 0) body.velocity.y = 0;
            }
        }

        /// <summary>Sends the message to the scripts on the collider's object and on its rigidbody's.</summary>
        static void Tell(Collider2D collider, string message, object argument)
        {
            var objects = new[] { collider.gameObject, collider.Body?.gameObject }.Where(g => g != null).Distinct();
            foreach (var script in objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                Engine.Send(script, message, argument);
        }
    }
}
