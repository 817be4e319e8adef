// Stand-in for Unity's physics queries and cameras: rays against the box colliders in the scene, honouring the layer
// mask, and a pinhole camera that turns a screen point into a ray (and back, for the host to aim the mouse).
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public class Collider : Behaviour { }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>Slab test in the box's own space; the distance is along the world ray.</summary>
        internal bool Intersect(Ray ray, out float distance)
        {
            distance = 0;
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 s = transform.lossyScale;
            Vector3 o = Vector3.InverseScale(inv * (ray.origin - transform.position), s) - center;
            Vector3 d = Vector3.InverseScale(inv * ray.direction, s);
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(dd[i]) < 1e-9f) { if (Mathf.Abs(oo[i]) > half[i]) return false; continue; }
                float t1 = (-half[i] - oo[i]) / dd[i], t2 = (half[i] - oo[i]) / dd[i];
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            }
            if (tMax < 0 || tMin > tMax) return false;
            // Parameter t is along the local direction d, which maps back to the world ray one to one.
            // A ray from inside misses the box, unless back faces are queried: then it hits where it leaves (as a closed mesh does).
            if (tMin < 0 && !Physics.queriesHitBackfaces) return false;
            distance = tMin < 0 ? tMax : tMin;
            return true;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static bool queriesHitBackfaces;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (BoxCollider box in Engine.Objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                         .SelectMany(g => g.components).OfType<BoxCollider>().Where(b => b.enabled).ToList())
            {
                if (!box.Intersect(ray, out float d) || d > best) continue;
                best = d;
                found = true;
                hitInfo = new RaycastHit { collider = box, distance = d, point = ray.GetPoint(d) };
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(new Ray(origin, direction), out hitInfo);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(new Ray(origin, direction), out _, maxDistance);
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;

        public static Camera main => Engine.Objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
            if (orthographic)
                return new Ray(transform.position + transform.rotation * new Vector3(nx * orthographicSize * Aspect, ny * orthographicSize, 0), transform.forward);
            float h = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            return new Ray(transform.position, transform.rotation * new Vector3(nx * h * Aspect, ny * h, 1));
        }

        /// <summary>Screen pixels of a world point (z: its depth in front of the camera).</summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float h = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            float nx = orthographic ? v.x / (orthographicSize * Aspect) : v.x / (v.z * h * Aspect);
            float ny = orthographic ? v.y / orthographicSize : v.y / (v.z * h);
            return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, v.z);
        }
    }
}
