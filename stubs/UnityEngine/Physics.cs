// Stand-in for the Unity engine: physics as data and queries (colliders, bodies, joints, ray casts and point tests
// computed for real); no simulation: bodies move only when code or the host moves them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int layers) => new LayerMask { value = layers };
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    // ---- 3D ----

    public class Collider : Component
    {
        public bool enabled = true;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>The box, in the collider's local space, that ray casts test (null for shapes that are not boxes).</summary>
        internal virtual Bounds? LocalBox => null;
        internal virtual bool Cast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            if (!(LocalBox is Bounds box)) return false;
            // The ray in local space: with a unit world direction, a local t is still a world distance.
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = box.min, max = box.max;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
                if (a > b) (a, b) = (b, a);
                if (a > near) { near = a; axis = i; }
                far = Math.Min(far, b);
            }
            // As in Unity, a ray that starts inside the collider does not hit it.
            if (axis < 0 || near > far || near < 0) return false;
            Vector3 p = o + d * near, n = Vector3.zero, s = transform.lossyScale;
            float side = d[axis] > 0 ? -1f : 1f;
            n[axis] = side / (s[axis] == 0 ? 1f : s[axis]);
            // 0..1 across the face, the texture upright as seen from outside that face.
            Func<int, float> q = i => max[i] - min[i] == 0 ? 0.5f : (p[i] - min[i]) / (max[i] - min[i]);
            Vector2 uv = axis == 2 ? new Vector2(side < 0 ? q(0) : 1 - q(0), q(1))
                       : axis == 0 ? new Vector2(side < 0 ? 1 - q(2) : q(2), q(1))
                       : new Vector2(side > 0 ? q(0) : 1 - q(0), q(2));
            // A box collider gets a face coordinate here, unlike Unity, which gives textureCoord
            // only for mesh colliders and zero otherwise.
            hit = new RaycastHit { point = ray.GetPoint(near), distance = near, normal = (transform.rotation * n).normalized, textureCoord = uv, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        internal override Bounds? LocalBox => new Bounds(center, size);
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        /// <summary>
        /// A mesh is tested as its bounding box, and a collider with no mesh as a unit box, unlike
        /// Unity, which tests the mesh triangles and hits nothing without a mesh.
        /// </summary>
        internal override Bounds? LocalBox => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override bool Cast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale, oc = ray.origin - c;
            float r = radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r, disc = b * b - cc;
            if (cc <= 0 || b > 0 || disc < 0) return false;
            float t = -b - (float)Math.Sqrt(disc);
            Vector3 p = ray.GetPoint(t);
            hit = new RaycastHit { point = p, distance = t, normal = (p - c).normalized, collider = this };
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Vector2 textureCoord;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int AllLayers = -1, DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>The nearest enabled Box/Sphere/MeshCollider of an active object on the mask's layers (triggers too, as Unity's default).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            if (ray.direction == Vector3.zero) return false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Cast(ray, out RaycastHit h) && h.distance <= maxDistance && (!found || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    found = true;
                }
            return found;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool isKinematic, useGravity = true;
        public Vector3 centerOfMass = Vector3.zero;
        public Vector3 velocity, angularVelocity;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>
        /// The body moves at once, unlike Unity, which applies MovePosition during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;

        // The change of velocity over one physics step; torque uses the mass in place of the inertia tensor.
        Vector3 Change(Vector3 f, ForceMode mode) =>
            mode == ForceMode.Force ? f * Time.fixedDeltaTime / mass : mode == ForceMode.Acceleration ? f * Time.fixedDeltaTime : mode == ForceMode.Impulse ? f / mass : f;
        /// <summary>
        /// The velocity changes at once, unlike Unity, which gathers forces and applies them in the
        /// next physics step, so reading velocity right after AddForce already shows the change
        /// here.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Change(force, mode); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Change(torque, mode); }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 connectedAnchor;
    }

    public class SpringJoint : Joint
    {
        public float spring = 10f, damper = 0.2f, minDistance, maxDistance;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
    }

    // ---- 2D ----

    public class Collider2D : Behaviour
    {
        public Vector2 offset = Vector2.zero;
        // The point in the collider's local plane.
        internal Vector2 Local(Vector2 p) => transform.InverseTransformPoint(new Vector3(p.x, p.y, transform.position.z));
        /// <summary>
        /// The base collider and EdgeCollider2D, which keeps this, contain no point and are never
        /// hit by Physics2D.Raycast, unlike Unity, where edges can be hit by a ray.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point) => false;
        /// <summary>Distance along the unit direction to the shape, 0 when the origin is inside; negative when missed.</summary>
        internal virtual float Cast(Vector2 origin, Vector2 direction) => OverlapPoint(origin) ? 0 : -1;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 l = Local(point) - offset;
            return Math.Abs(l.x) <= size.x / 2 && Math.Abs(l.y) <= size.y / 2;
        }
        internal override float Cast(Vector2 origin, Vector2 direction)
        {
            if (OverlapPoint(origin)) return 0;
            Vector2 o = Local(origin) - offset, d = Local(origin + direction) - offset - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (Math.Abs(o[i]) > size[i] / 2) return -1; continue; }
                float a = (-size[i] / 2 - o[i]) / d[i], b = (size[i] / 2 - o[i]) / d[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near <= far && near >= 0 ? near : -1;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        Vector2 Center => transform.TransformPoint(offset);
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        public override bool OverlapPoint(Vector2 point) => (point - Center).sqrMagnitude <= WorldRadius * WorldRadius;
        internal override float Cast(Vector2 origin, Vector2 direction)
        {
            if (OverlapPoint(origin)) return 0;
            Vector2 oc = origin - Center;
            float b = Vector2.Dot(oc, direction), disc = b * b - oc.sqrMagnitude + WorldRadius * WorldRadius;
            return b > 0 || disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public int pointCount => points.Length;
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public float distance;
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);

        // Enabled colliders of active objects on the mask's layers, the lowest z first (Unity's order for a point).
        static IEnumerable<Collider2D> Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).OrderBy(c => c.transform.position.z);

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).FirstOrDefault(c => c.OverlapPoint(point));

        /// <summary>The nearest hit along the ray (a collider around the origin is hit at distance 0); a zero direction tests the origin only.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hit = new RaycastHit2D { distance = float.PositiveInfinity };
            direction = direction.normalized;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t = direction == Vector2.zero ? (c.OverlapPoint(origin) ? 0 : -1) : c.Cast(origin, direction);
                if (t >= 0 && t <= distance && t < hit.distance) hit = new RaycastHit2D { point = origin + direction * t, distance = t, collider = c };
            }
            return hit.collider != null ? hit : default;
        }
    }

    public class Rigidbody2D : Component
    {
        Vector2 v;
        bool sleeping;
        public float mass = 1f, drag, gravityScale = 1f;
        public bool isKinematic;
        public Vector2 velocity { get => v; set { v = value; sleeping = false; } }
        public bool IsSleeping() => sleeping;
        public void Sleep() => sleeping = true;
        public void WakeUp() => sleeping = false;

        // Force acts over one physics step.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // As in the 3D body, the velocity changes at once rather than in the next physics
            // step.
            if (!isKinematic) velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
    }

    public class Joint2D : Behaviour
    {
    }

    public class HingeJoint2D : Joint2D
    {
        public JointMotor2D motor;
    }

    public class Effector2D : Behaviour { }

    public class AreaEffector2D : Effector2D
    {
        public float forceMagnitude;
    }

    public class Collision2D
    {
        public Vector2 relativeVelocity;
    }
}
