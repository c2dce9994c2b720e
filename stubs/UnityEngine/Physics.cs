// Engine stand-in: colliders, rigidbodies, raycasts and the contact messages. A ray is tested against each
// collider's world bounds; contacts are overlaps of world bounds; there are no dynamics.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Physics.Step pairs colliders whose world boxes overlap and sends only Enter and Exit
    /// messages. The engine also sends Stay messages each step while contact lasts. Raycasts keep
    /// the nearest hit among colliders on the mask.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>The collider's box in its own space.</summary>
        internal virtual Bounds LocalBounds()
        {
            MeshFilter f = GetComponent<MeshFilter>();
            return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
        }

        public Bounds bounds { get { return Physics.WorldBounds(transform, LocalBounds()); } }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        /// <summary>Hits the collider's bounds from outside them, within maxDistance.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Bounds b = bounds;
            if (!enabled || b.Contains(ray.origin) && b.size.x * b.size.y * b.size.z > 0f) return false;
            // Hits are found on the axis-aligned world box. A rotated box or a mesh collider can
            // be hit where the engine, which tests the real shape, would not.
            if (!b.IntersectRay(ray, out float distance) || distance > maxDistance) return false;
            Vector3 point = ray.GetPoint(distance);
            hitInfo = new RaycastHit { point = point, distance = distance, collider = this, normal = Physics.Normal(b, point) };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds() { return new Bounds(center, size); }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds(); }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool freezeRotation { get; set; }
        public float mass { get; set; } = 1f;
        public RigidbodyInterpolation interpolation { get; set; }

        public void WakeUp() { }
        /// <summary>
        /// Only Impulse and VelocityChange change velocity; Force and Acceleration are ignored,
        /// whereas the engine applies them over the next step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (mode == ForceMode.VelocityChange) velocity += force; else if (mode == ForceMode.Impulse) velocity += force / mass; }
        /// <summary>
        /// Only VelocityChange changes angularVelocity; the engine also applies the other modes.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (mode == ForceMode.VelocityChange) angularVelocity += torque; }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Collider collider { get; set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class LayerMask
    {
        /// <summary>The project's layers: the engine's own and the game's.</summary>
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Player", 8 }, { "NGUI", 9 }
        };

        public static int NameToLayer(string layerName) { return layers.TryGetValue(layerName, out int l) ? l : -1; }

    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The pairs of colliders that touched in the last step, each with whether it is a trigger contact.</summary>
        static readonly Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        /// <summary>
        /// The physics step, before Update: each pair of enabled colliders on active objects, at least one with a
        /// Rigidbody in its parents and not both on the same one, whose world bounds meet now and did not in the last
        /// step gets OnTriggerEnter(other) on both objects when either collider is a trigger, OnCollisionEnter(Collision)
        /// otherwise; a pair that stopped meeting gets the Exit message of its kind. A collider that was disabled,
        /// deactivated or destroyed leaves its pairs without a message, as in the engine.
        /// </summary>
        internal static void Step()
        {
            Collider[] colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            Bounds[] bounds = colliders.Select(c => c.bounds).ToArray();
            Rigidbody[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            var touching = new HashSet<(Collider, Collider)>();
            // A kinematic body counts here, so two kinematic bodies get OnCollisionEnter. The
            // engine sends collision messages only when a non-kinematic body takes part.
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                    if ((bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && bounds[i].Intersects(bounds[j]))
                        touching.Add((colliders[i], colliders[j]));
            foreach (var pair in contacts.Keys.ToArray())
            {
                if (touching.Contains(pair)) continue;
                bool trigger = contacts[pair];
                contacts.Remove(pair);
                if (Live(pair.Item1) && Live(pair.Item2)) Send(pair, trigger, "Exit");
            }
            foreach (var pair in touching)
            {
                if (contacts.ContainsKey(pair)) continue;
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                contacts[pair] = trigger;
                Send(pair, trigger, "Enter");
            }
        }

        internal static void Reset() { contacts.Clear(); }

        static bool Live(Collider c) { return Object.Alive(c) && c.enabled && c.gameObject.activeInHierarchy; }

        static void Send((Collider, Collider) pair, bool trigger, string phase)
        {
            Collider a = pair.Item1, b = pair.Item2;
            if (trigger)
            {
                a.gameObject.Send("OnTrigger" + phase, b);
                b.gameObject.Send("OnTrigger" + phase, a);
                return;
            }
            Vector3 relative = (a.attachedRigidbody != null ? a.attachedRigidbody.velocity : Vector3.zero) - (b.attachedRigidbody != null ? b.attachedRigidbody.velocity : Vector3.zero);
            a.gameObject.Send("OnCollision" + phase, Contact(b, a, relative));
            b.gameObject.Send("OnCollision" + phase, Contact(a, b, -relative));
        }

        static Collision Contact(Collider other, Collider self, Vector3 relativeVelocity)
        {
            Vector3 point = other.ClosestPointOnBounds(self.bounds.center);
            // Each Collision carries one contact point, the nearest point on the other's world
            // box, whereas the engine reports the real contact points.
            return new Collision { collider = other, relativeVelocity = relativeVelocity, contacts = new[] { new ContactPoint { point = point, normal = Normal(other.bounds, point) } } };
        }

        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Matrix4x4 m = t.localToWorldMatrix;
            Vector3 c = local.center, e = local.extents;
            var b = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }

        internal static Vector3 Normal(Bounds b, Vector3 p)
        {
            Vector3 d = p - b.center, e = b.extents;
            float nx = e.x > 0f ? Mathf.Abs(d.x) / e.x : 0f, ny = e.y > 0f ? Mathf.Abs(d.y) / e.y : 0f, nz = e.z > 0f ? Mathf.Abs(d.z) / e.z : 0f;
            if (e.y <= 0f || ny >= nx && ny >= nz) return new Vector3(0f, Mathf.Sign(d.y), 0f);
            if (nx >= nz) return new Vector3(Mathf.Sign(d.x), 0f, 0f);
            return new Vector3(0f, 0f, Mathf.Sign(d.z));
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!found || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out RaycastHit _, maxDistance, layerMask);
        }
    }
}
