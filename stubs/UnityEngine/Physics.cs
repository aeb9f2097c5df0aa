// Stand-in for the Unity engine, not the engine: physics without a simulation. Colliders are boxes
// the scene sizes, rays meet them, forces change velocity; contacts and triggers are the host's to send.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider { }

    // An axis-aligned box of size around the object's position plus center.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // Distance along a unit ray to the box; a ray that starts inside the box does not meet it.
        internal bool Meets(Vector3 origin, Vector3 dir, out float distance)
        {
            var c = transform.position + center;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i] - c[i], d = dir[i], h = size[i] / 2;
                if (Math.Abs(d) < 1e-9f) { if (Math.Abs(o) > h) { distance = 0; return false; } continue; }
                float t1 = (-h - o) / d, t2 = (h - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near > 0 && near <= far;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool freezeRotation;
        public bool detectCollisions = true;

        // ForceMode.Force on a mass of 1 over one 0.02 s physics step.
        public void AddForce(Vector3 force) => velocity = velocity + force * 0.02f;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
            => Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        // The nearest enabled box on the mask's layers within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var dir = direction.normalized;
            foreach (var go in Engine.objects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.components)
                    if (c is BoxCollider box && box.enabled && box.Meets(origin, dir, out float d) && d <= maxDistance
                        && (hitInfo.transform is null || d < hitInfo.distance))
                        hitInfo = new RaycastHit { transform = go.transform, distance = d };
            }
            return hitInfo.transform is not null;
        }
    }
}
