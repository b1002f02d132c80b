// Stand-in for the Unity engine's 2D physics. The only simulation is that a simulated body moves by
// its velocity each fixed step; contacts are declared by the host (EngineHost.BeginContact) and
// turned into OnTrigger* / OnCollision* messages. Leaves out gravity, collision response, shapes
// beyond a position test, joints' constraints, raycasts and contact points.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents
        {
            get { return size * 0.5f; }
        }

        public Vector3 min
        {
            get { return center - extents; }
        }

        public Vector3 max
        {
            get { return center + extents; }
        }
    }

    public static class Physics2D
    {
        private static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);
        private static readonly bool[,] ignored = new bool[32, 32];

        // Kept for the game to read; the stand-in applies no gravity.
        public static Vector2 gravity { get; set; } = DefaultGravity;

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            IgnoreLayerCollision(layer1, layer2, true);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                throw new ArgumentOutOfRangeException("layer", "Layer numbers must be between 0 and 31.");
            }
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored[layer1 & 31, layer2 & 31];
        }

        // The first enabled collider on an active object whose position lies within the radius.
        public static Collider2D OverlapCircle(Vector2 point, float radius)
        {
            return OverlapCircle(point, radius, ~(1 << 2));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (GameObject go in EngineCore.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Collider2D col && col.enabledFlag && !c.destroyed
                        && Vector2.Distance(point, (Vector2)go.tf.position) <= radius)
                    {
                        return col;
                    }
                }
            }
            return null;
        }

        internal static void Clear()
        {
            Array.Clear(ignored, 0, ignored.Length);
            gravity = DefaultGravity;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float angularVelocity;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1f;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;
        public float linearDamping;
        public float angularDamping = 0.05f;
        public float mass = 1f;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set
            {
                constraints = value
                    ? constraints | RigidbodyConstraints2D.FreezeRotation
                    : constraints & ~RigidbodyConstraints2D.FreezeRotation;
            }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        // Only a dynamic body takes forces.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic || mass <= 0f)
            {
                return;
            }
            // The velocity changes at once here, while Unity gathers forces and applies them in
            // the next physics step. In Force mode, a force of (10, 0) on mass 2 with a fixed step
            // of 0.02 adds (0.1, 0); in Impulse mode the same force adds (5, 0).
            linearVelocity = linearVelocity + force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }

        // One fixed step: every simulated, non-static body on an active object moves by its
        // velocity, its frozen axes excepted.
        internal static void Integrate()
        {
            float dt = Time.fixedDeltaTime;
            foreach (GameObject go in EngineCore.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody2D rb = null;
                foreach (Component c in go.components)
                {
                    if (c is Rigidbody2D body && !c.destroyed)
                    {
                        rb = body;
                        break;
                    }
                }
                if (rb == null || !rb.simulated || rb.bodyType == RigidbodyType2D.Static)
                {
                    continue;
                }
                // Damping is not applied here, so a velocity stays constant until the game changes
                // it; Unity reduces it each step by linearDamping and angularDamping.
                Vector2 v = rb.linearVelocity;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
                {
                    v.x = 0f;
                }
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
                {
                    v.y = 0f;
                }
                if (v.x != 0f || v.y != 0f)
                {
                    go.tf.position = go.tf.position + new Vector3(v.x * dt, v.y * dt, 0f);
                }
                if (rb.angularVelocity != 0f && !rb.freezeRotation)
                {
                    go.tf.rotation = Quaternion.Euler(0f, 0f, rb.angularVelocity * dt) * go.tf.rotation;
                }
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;

        internal virtual Vector2 LocalSize
        {
            get { return Vector2.zero; }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 size = LocalSize;
                Vector3 center = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
                // The box is the collider's size, scaled and centred on the offset point. Rotation
                // is ignored here, whereas Unity gives the axis-aligned box around the rotated
                // shape.
                return new Bounds(center, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 LocalSize
        {
            get { return size; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 LocalSize
        {
            get { return new Vector2(radius * 2f, radius * 2f); }
        }
    }

    // Declared by the lamp; the stand-in enforces nothing.
    public class DistanceJoint2D : Behaviour
    {
    }

    public class Collision2D
    {
        internal Collider2D colliderRef;

        public Collider2D collider
        {
            get { return colliderRef; }
        }

        public GameObject gameObject
        {
            get { return colliderRef.gameObject; }
        }

        public Transform transform
        {
            get { return colliderRef.transform; }
        }
    }

    // Contacts declared by the host between two objects, turned each fixed step into pairs of
    // live colliders and diffed against the previous step. An object's colliders are its own and
    // those of its children on the same Rigidbody2D; each pair's layers are tested on their own.
    // Messages go to each collider's object and to its Rigidbody2D's object.
    internal static class Contacts
    {
        private static readonly List<KeyValuePair<GameObject, GameObject>> touching = new List<KeyValuePair<GameObject, GameObject>>();
        private static List<(Collider2D, Collider2D, bool)> live = new List<(Collider2D, Collider2D, bool)>();

        private static int IndexOf(GameObject a, GameObject b)
        {
            for (int i = 0; i < touching.Count; i++)
            {
                KeyValuePair<GameObject, GameObject> p = touching[i];
                if ((ReferenceEquals(p.Key, a) && ReferenceEquals(p.Value, b)) || (ReferenceEquals(p.Key, b) && ReferenceEquals(p.Value, a)))
                {
                    return i;
                }
            }
            return -1;
        }

        internal static void Begin(GameObject a, GameObject b)
        {
            if ((object)a != null && (object)b != null && !ReferenceEquals(a, b) && IndexOf(a, b) < 0)
            {
                touching.Add(new KeyValuePair<GameObject, GameObject>(a, b));
            }
        }

        internal static void End(GameObject a, GameObject b)
        {
            int i = IndexOf(a, b);
            if (i >= 0)
            {
                touching.RemoveAt(i);
            }
        }

        private static bool Usable(Collider2D c)
        {
            return !c.destroyed && c.enabledFlag && !c.go.destroyed && c.go.activeInHierarchy;
        }

        private static Rigidbody2D Body(GameObject go)
        {
            return go.GetComponentInParent<Rigidbody2D>();
        }

        private static List<Collider2D> Colliders(GameObject root)
        {
            Rigidbody2D body = Body(root);
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in root.GetComponentsInChildren<Collider2D>())
            {
                if (Usable(c) && (c.go == root || (body != null && Body(c.go) == body)))
                {
                    found.Add(c);
                }
            }
            return found;
        }

        internal static void Step()
        {
            touching.RemoveAll(p => p.Key.destroyed || p.Value.destroyed);
            List<(Collider2D, Collider2D, bool)> now = new List<(Collider2D, Collider2D, bool)>();
            foreach (KeyValuePair<GameObject, GameObject> p in touching)
            {
                List<Collider2D> others = Colliders(p.Value);
                foreach (Collider2D a in Colliders(p.Key))
                {
                    Rigidbody2D body = Body(a.go);
                    foreach (Collider2D b in others)
                    {
                        // Colliders on one body (a held item and the hand) never touch each other.
                        bool sameBody = body != null && Body(b.go) == body;
                        // No Rigidbody2D is needed for a pair to count here, whereas Unity reports
                        // no contact between two colliders when neither has a Rigidbody2D.
                        if (!sameBody && !Physics2D.GetIgnoreLayerCollision(a.go.layer, b.go.layer))
                        {
                            now.Add((a, b, a.isTrigger || b.isTrigger));
                        }
                    }
                }
            }
            List<(Collider2D, Collider2D, bool)> before = live;
            live = now;
            foreach (var pair in before)
            {
                if (!now.Contains(pair))
                {
                    Send(pair, "Exit");
                }
            }
            foreach (var pair in now)
            {
                Send(pair, before.Contains(pair) ? "Stay" : "Enter");
            }
        }

        private static void Send((Collider2D, Collider2D, bool) pair, string phase)
        {
            Collider2D a = pair.Item1;
            Collider2D b = pair.Item2;
            bool trigger = pair.Item3;
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
        }

        // Tells every behaviour on own's object, and on the object of own's Rigidbody2D, about other.
        private static void Deliver(Collider2D own, Collider2D other, bool trigger, string phase)
        {
            if (own.go.destroyed || !own.go.activeInHierarchy || other.go.destroyed)
            {
                return;
            }
            Rigidbody2D body = Body(own.go);
            Tell(own.go, other, trigger, phase);
            if (body != null && body.go != own.go)
            {
                Tell(body.go, other, trigger, phase);
            }
        }

        private static void Tell(GameObject own, Collider2D other, bool trigger, string phase)
        {
            object arg = other;
            if (!trigger)
            {
                Collision2D collision = new Collision2D();
                collision.colliderRef = other;
                arg = collision;
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            foreach (Component c in own.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && own.activeInHierarchy)
                {
                    Messages.Call(mb, message, arg, false);
                }
            }
        }

        // The colliders on root's hierarchy (or the collider c) are being destroyed: the other side
        // of each of their live contacts gets its Exit now, while both are still alive.
        internal static void Forget(GameObject root, Collider2D c)
        {
            Func<Collider2D, bool> gone = x => c != null ? ReferenceEquals(x, c) : x.go.tf.IsChildOf(root.tf);
            List<(Collider2D, Collider2D, bool)> ended = live.FindAll(p => gone(p.Item1) || gone(p.Item2));
            if (ended.Count == 0)
            {
                return;
            }
            live.RemoveAll(p => ended.Contains(p));
            foreach (var pair in ended)
            {
                string phase = "Exit";
                if (!gone(pair.Item1))
                {
                    Deliver(pair.Item1, pair.Item2, pair.Item3, phase);
                }
                if (!gone(pair.Item2))
                {
                    Deliver(pair.Item2, pair.Item1, pair.Item3, phase);
                }
            }
        }

        internal static void Clear()
        {
            touching.Clear();
            live.Clear();
        }
    }
}
