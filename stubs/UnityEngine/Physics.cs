// Stand-in for the Unity engine: colliders and Physics. No physics world runs: colliders keep their
// shapes (and give their world bounds), and a ray or sphere cast hits nothing.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // The world box around the collider's shape.
        public Bounds bounds
        {
            get
            {
                Vector3 c = Vector3.zero, size = Vector3.zero;
                Shape(ref c, ref size);
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(c), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
            }
        }

        internal virtual void Shape(ref Vector3 center, ref Vector3 size) { }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void Shape(ref Vector3 c, ref Vector3 s) { c = center; s = size; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override void Shape(ref Vector3 c, ref Vector3 s) { c = center; s = Vector3.one * (radius * 2f); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override void Shape(ref Vector3 c, ref Vector3 s)
        {
            c = center;
            s = new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f);
        }
    }

    // No mesh is loaded: the collider has no extent.
    public class MeshCollider : Collider { }

    public class CharacterController : Collider { }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask) { return false; }
    }
}
