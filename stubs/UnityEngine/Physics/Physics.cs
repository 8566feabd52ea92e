// Stands in for Unity engine physics (Rigidbody, colliders, CharacterController, Physics, LayerMask): plain holders,
// no simulation; a ray straight down hits the flat ground of a terrain with a collider, nothing
// else is hit, and triggers/collisions are raised by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotation = 112
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore }

    public class Rigidbody : Component
    {
        public float drag { get; set; }
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }
        public RigidbodyConstraints constraints { get; set; }
    }

    public class Collider : Component
    {
        private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }

        // The world-space box of the collider from its shape and the object's transform.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        public override Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
                size[direction] = Mathf.Max(height, radius * 2f);
                return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        // No gravity or ground is simulated: the controller keeps its height and stands where it is.
        public bool isGrounded { get { return true; } }

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(new Vector3(radius * 2f, height, radius * 2f), transform.lossyScale)); }
        }

        public void Move(Vector3 motion) { transform.position += motion; }

        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
            return true;
        }
    }

    // What the host hands to OnCollision* calls.
    public class Collision { }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        private static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        private int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        // Layers of the project's tag manager: Unity's built-ins, then each new name takes the next free user layer.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = layers.IndexOf(layerName);
            if (i >= 0) return i;
            if (layers.Count >= 32) return -1;
            layers.Add(layerName);
            return layers.Count - 1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, AllLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, AllLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, AllLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }

        // Only the flat ground of a terrain with a collider is there to hit, by a ray straight down.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            if (direction.y >= 0 || direction.x != 0 || direction.z != 0) return false;
            foreach (var terrain in Object.FindObjectsOfType<Terrain>())
            {
                var collider = terrain.GetComponent<Collider>();
                float distance = origin.y - terrain.transform.position.y;
                if (collider == null || !collider.enabled || (layerMask & (1 << terrain.gameObject.layer)) == 0) continue;
                if (distance < 0 || distance > maxDistance) continue;
                hitInfo = new RaycastHit { point = new Vector3(origin.x, terrain.transform.position.y, origin.z), normal = Vector3.up, collider = collider };
                return true;
            }
            return false;
        }

        // The enabled colliders of active objects on the mask whose box reaches into the sphere.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
        {
            return Object.FindObjectsOfType<Collider>()
                .Where(c => c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0
                    && (query != QueryTriggerInteraction.Ignore || !c.isTrigger)
                    && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                .ToArray();
        }

        // No collisions are simulated, so there is nothing to ignore.
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
    }
}
