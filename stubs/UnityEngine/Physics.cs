// A stand-in of Unity's engine, written for this project: box colliders in world space (rotation
// ignored), raycasts against them, trigger messages for overlapping pairs, and rigidbody velocity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 min => center - size / 2;
        public Vector3 max => center + size / 2;

        public bool Contains(Vector3 p) =>
            p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;

        internal bool Intersects(Bounds o) =>
            min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 s = Vector3.Scale(size, scale);
                // Rotation is ignored, so a rotated box keeps its unrotated extents, whereas
                // Unity's bounds enclose the rotated box.
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        // Pushes away from the explosion (a force over this frame, mass 1), weaker with distance,
        // nothing beyond the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 away = transform.position - from;
            float distance = away.magnitude;
            if (explosionRadius > 0 && distance > explosionRadius) return;
            float strength = explosionRadius > 0 ? explosionForce * (1 - distance / explosionRadius) : explosionForce;
            velocity += (distance > 0 ? away / distance : Vector3.up) * strength * Time.deltaTime;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Live() => Engine.LiveComponents().OfType<Collider>().Where(c => c.enabled);

        // The nearest enabled, non-trigger collider the ray enters; one the ray starts inside is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            // Triggers are always skipped here, whereas Unity's raycasts hit trigger colliders by
            // default unless queriesHitTriggers is turned off.
            foreach (Collider c in Live().Where(c => !c.isTrigger))
            {
                Bounds b = c.bounds;
                if (b.Contains(ray.origin) || !Enter(ray, b, out float distance) || distance >= best) continue;
                best = distance;
                hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) };
            }
            return hitInfo.collider != null;
        }

        static bool Enter(Ray ray, Bounds b, out float distance)
        {
            float near = 0, far = float.MaxValue;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(direction[i]) < 1e-9f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }

        internal static void Reset() => touching.Clear();

        // Trigger enter, stay and exit for overlapping pairs where one side is a trigger.
        internal static void UpdateTriggers()
        {
            var colliders = Live().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // No Rigidbody is needed for a pair here, whereas Unity sends trigger messages
                    // only when at least one of the two objects has a Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            }
            foreach ((Collider a, Collider b) in touching.Where(p => !now.Contains(p)).ToList()) Message(a, b, "OnTriggerExit");
            foreach ((Collider a, Collider b) in now.ToList())
            {
                if (!touching.Contains((a, b))) Message(a, b, "OnTriggerEnter");
                Message(a, b, "OnTriggerStay");
            }
            touching = now;
        }

        static void Message(Collider a, Collider b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                if (self == null || other == null || !self.gameObject.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>())
                {
                    if (!mb.enabled) continue;
                    Engine.Start(mb);
                    Engine.Send(mb, message, other);
                }
            }
        }
    }
}
