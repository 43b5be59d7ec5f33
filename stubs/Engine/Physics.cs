// Stand-in for the engine's physics: axis-aligned box colliders, rays, trigger messages and simple
// bodies. A plain replacement so the game's scripts run outside the engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Colliders are axis-aligned world boxes, made from a local box that is scaled and moved but
    /// never turned. Raycasts and the per-step trigger test both use these boxes. A raycast takes
    /// the nearest box the ray enters. The trigger test keeps the touching pairs between steps to
    /// choose between enter, stay and exit messages.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The box in world space: local box scaled and moved with the object, not turned.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal bool Live
        {
            get { return enabled && !destroyed && gameObject.activeInHierarchy; }
        }

        protected Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 worldSize = Vector3.Scale(size, scale);
            worldSize = new Vector3(Mathf.Abs(worldSize.x), Mathf.Abs(worldSize.y), Mathf.Abs(worldSize.z));
            return new Bounds(transform.TransformPoint(center), worldSize);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBox(center, size); }
        }
    }

    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f;
        public float radius = 0.5f;
        private bool grounded = true;

        public Vector3 velocity { get; private set; }

        /// <summary>True unless the host says the character is off the ground.</summary>
        public bool isGrounded
        {
            get { return grounded; }
            // The host sets grounded here, unlike the engine, where isGrounded is read-only and
            // comes from the last Move.
            set { grounded = value; }
        }

        public override Bounds bounds
        {
            get { return WorldBox(center, new Vector3(radius * 2f, height, radius * 2f)); }
        }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled)
            {
                return CollisionFlags.None;
            }
            // The controller takes the full motion through any collider in its way, unlike the
            // engine's, which stops or slides against it.
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            // The flags report Below whenever grounded is set, whatever the move touched, unlike
            // the engine, which reports the sides actually hit.
            return grounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Velocity changes at once here, while the engine applies an added force at its next
            // physics step.
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force / mass * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                default:
                    velocity += force;
                    break;
            }
        }

        internal void Step()
        {
            if (isKinematic || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (useGravity)
            {
                // Bodies integrate with Time.deltaTime, not the engine's fixed physics step.
                velocity += Physics.gravity * Time.deltaTime;
            }
            transform.position += velocity * Time.deltaTime;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public Rigidbody rigidbody
        {
            get { return collider != null ? collider.GetComponent<Rigidbody>() : null; }
        }
    }

    public struct LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player" };

        /// <summary>The engine's built-in layers, then the project's own from 8 on.</summary>
        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(names, layerName);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        private static readonly Dictionary<KeyValuePair<Collider, Collider>, bool> touching = new Dictionary<KeyValuePair<Collider, Collider>, bool>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest collider the ray enters within maxDistance; one holding the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Ray ray = new Ray(origin, direction);
            bool found = false;
            foreach (Collider c in AllColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds box = c.bounds;
                float distance;
                if (box.Contains(origin) || !box.IntersectRay(ray, out distance) || distance > maxDistance)
                {
                    continue;
                }
                if (!found || distance < hitInfo.distance)
                {
                    found = true;
                    hitInfo.distance = distance;
                    hitInfo.point = ray.GetPoint(distance);
                    hitInfo.collider = c;
                    // The normal is the reversed ray direction, not the normal of the face hit, as
                    // the engine gives.
                    hitInfo.normal = -ray.direction;
                }
            }
            return found;
        }

        private static List<Collider> AllColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    Collider collider = c as Collider;
                    if (collider != null && collider.Live)
                    {
                        list.Add(collider);
                    }
                }
            }
            return list;
        }

        internal static void Reset()
        {
            touching.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        // Moves the bodies, then sends the trigger messages of the frame to both objects of each pair.
        internal static void Step()
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body != null)
                {
                    body.Step();
                }
            }
            List<Collider> colliders = AllColliders();
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // A pair counts here with no Rigidbody on either object, which the engine
                    // requires before it sends any trigger message.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds))
                    {
                        now.Add(new KeyValuePair<Collider, Collider>(a, b));
                    }
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in touching.Keys.ToArray())
            {
                if (!now.Contains(pair))
                {
                    touching.Remove(pair);
                    if (pair.Key.Live && pair.Value.Live)
                    {
                        Notify(pair, "OnTriggerExit");
                    }
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in now)
            {
                if (!pair.Key.Live || !pair.Value.Live)
                {
                    continue;
                }
                bool entered = touching.ContainsKey(pair);
                touching[pair] = true;
                Notify(pair, entered ? "OnTriggerStay" : "OnTriggerEnter");
            }
        }

        private static void Notify(KeyValuePair<Collider, Collider> pair, string message)
        {
            Messages.Send(new[] { pair.Key.gameObject }, message, pair.Value, SendMessageOptions.DontRequireReceiver);
            Messages.Send(new[] { pair.Value.gameObject }, message, pair.Key, SendMessageOptions.DontRequireReceiver);
        }
    }
}
