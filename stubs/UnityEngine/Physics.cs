// Stand-in for the Unity engine: colliders and ray casts (Physics.Raycast against the world boxes of active,
// enabled BoxColliders; no 2D shapes exist, so Physics2D.OverlapPoint finds nothing), Ray, RaycastHit, Collision.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = new Vector3(0f, 0f, 0f);

        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            // The direction is kept as given, while Unity's Ray normalizes it, so hit distances
            // here count in lengths of the direction vector.
            this.direction = direction;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }
    }

    public static class Physics
    {
        // The nearest box (axis-aligned at its world center, size scaled by the world scale) the ray enters;
        // on a tie the one created later (drawn on top) wins.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Object o in EngineLoop.FindAll(typeof(BoxCollider)))
            {
                BoxCollider box = (BoxCollider)o;
                if (!box.enabled)
                {
                    continue;
                }
                Vector3 c = box.transform.TransformPoint(box.center);
                Vector3 s = box.transform.lossyScale;
                // The box keeps its world center and scaled size but not its rotation, unlike
                // Unity, whose BoxCollider turns with its object.
                Vector3 half = new Vector3(Math.Abs(box.size.x * s.x) / 2f, Math.Abs(box.size.y * s.y) / 2f,
                    Math.Abs(box.size.z * s.z) / 2f);
                float enter;
                if (Enter(ray, c, half, out enter) && enter <= maxDistance && enter <= best)
                {
                    best = enter;
                    hitInfo.collider = box;
                    hitInfo.distance = enter;
                    hitInfo.point = ray.origin + ray.direction * enter;
                }
            }
            return hitInfo.collider != null;
        }

        // Slab test; the ray direction is used as given (callers pass unit directions).
        static bool Enter(Ray ray, Vector3 center, Vector3 half, out float enter)
        {
            // Starting at zero lets a ray that begins inside a box hit it at distance 0, whereas
            // Unity's Raycast skips colliders the ray starts inside.
            float tMin = 0f;
            float tMax = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { center.x - half.x, center.y - half.y, center.z - half.z };
            float[] hi = { center.x + half.x, center.y + half.y, center.z + half.z };
            enter = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax)
                {
                    return false;
                }
            }
            enter = tMin;
            return true;
        }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point)
        {
            return null;
        }
    }
}
