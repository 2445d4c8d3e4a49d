// Stand-in for Unity's physics, kept plain: colliders, rigid bodies moved each fixed step,
// sphere contacts with OnCollisionEnter / OnTriggerEnter, and Physics.Raycast.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Only the collider's own GameObject is searched here. Unity also returns a Rigidbody
        /// found on a parent object, which makes the collider part of a compound body.
        /// </summary>
        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; } = Vector3.zero;
    }

    public sealed class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; } = Vector3.zero;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }
    }

    public sealed class Rigidbody : Component
    {
        Vector3 m_Force, m_Torque;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1.0f;
        public bool isKinematic { get; set; }
        public float maxAngularVelocity { get; set; } = 7.0f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            m_Force += ToVelocityChange(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            m_Torque += ToVelocityChange(torque, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.rotation * torque, mode);
        }

        Vector3 ToVelocityChange(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * Time.fixedDeltaTime / mass;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }

        /// <summary>
        /// Unlike Unity, this stub applies no gravity and no drag or angular drag. Velocity changes
        /// only through added forces and through the bounce in PushOut.
        /// </summary>
        internal void Move(float dt)
        {
            if (!isKinematic)
            {
                velocity += m_Force;
                angularVelocity = Vector3.ClampMagnitude(angularVelocity + m_Torque, maxAngularVelocity);
                transform.position += velocity * dt;
                float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (angle > 0.0f)
                    transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
            }
            m_Force = m_Torque = Vector3.zero;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static List<Collider> ActiveColliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in GameObject.s_Scene)
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is Collider col && col.enabled)
                            list.Add(col);
            return list;
        }

        /// <summary>The nearest active collider (triggers included) that the ray enters within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            bool found = false;
            foreach (Collider c in ActiveColliders())
            {
                float t = -1.0f;
                if (c is SphereCollider sphere)
                {
                    Vector3 oc = origin - sphere.WorldCenter;
                    float r = sphere.WorldRadius, b = Vector3.Dot(oc, direction), q = oc.sqrMagnitude - r * r;
                    if (q > 0.0f && b * b - q >= 0.0f)
                        t = -b - Mathf.Sqrt(b * b - q);
                }
                else if (c is BoxCollider box)
                {
                    Matrix4x4 toLocal = box.transform.worldToLocalMatrix;
                    Vector3 o = toLocal.MultiplyPoint3x4(origin) - box.center, d = toLocal.MultiplyVector(direction);
                    float near = float.NegativeInfinity, far = float.PositiveInfinity;
                    for (int i = 0; i < 3 && near <= far; i++)
                    {
                        float half = box.size[i] * 0.5f;
                        if (Mathf.Abs(d[i]) < 1e-9f)
                        {
                            if (Mathf.Abs(o[i]) > half)
                                near = float.PositiveInfinity;
                            continue;
                        }
                        float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                        near = Mathf.Max(near, Mathf.Min(t1, t2));
                        far = Mathf.Min(far, Mathf.Max(t1, t2));
                    }
                    if (near <= far && near > 0.0f)
                        t = (box.transform.TransformPoint(o + d * near + box.center) - origin).magnitude;
                }
                if (t >= 0.0f && t <= maxDistance && (!found || t < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = t, point = origin + direction * t };
                }
            }
            return found;
        }

        /// <summary>One fixed step: moves the active rigid bodies (with or without colliders), then finds the contacts of spheres.</summary>
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in GameObject.s_Scene.ToArray())
                if (go.activeInHierarchy)
                    go.GetComponent<Rigidbody>()?.Move(dt);
            List<Collider> colliders = ActiveColliders();

            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // A message earlier in this step may have turned either object off.
                    if (a.gameObject == b.gameObject || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy
                        || (a.attachedRigidbody == null && b.attachedRigidbody == null))
                        continue;
                    // Only pairs with at least one sphere are tested: after the swap, a pair with
                    // no sphere fails the check below. So two boxes never touch in this stub,
                    // although Unity detects box-box contacts.
                    if (!(a is SphereCollider))
                    {
                        Collider swap = a;
                        a = b;
                        b = swap;
                    }
                    if (!(a is SphereCollider sphere) || !Overlap(sphere, b, out Vector3 normal, out float depth))
                        continue;
                    touching.Add((a, b));
                    if (!a.isTrigger && !b.isTrigger)
                        PushOut(sphere, b, normal, depth);
                    // Only Enter messages are sent, once, when a pair starts touching. Unity also
                    // sends OnTriggerStay, OnTriggerExit, OnCollisionStay and OnCollisionExit,
                    // which this stub never sends.
                    if (s_Touching.Contains((a, b)))
                        continue;
                    // Collision messages go out even when neither body is dynamic, for example a
                    // kinematic body against a collider with no Rigidbody. Unity sends no
                    // collision messages for such pairs.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Vector3 point = sphere.WorldCenter - normal * sphere.WorldRadius;
                        Send(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject, collider = b, contacts = new[] { new ContactPoint { point = point, normal = normal } } });
                        Send(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject, collider = a, contacts = new[] { new ContactPoint { point = point, normal = -normal } } });
                    }
                }
            s_Touching = touching;
        }

        /// <summary>normal points from the other collider towards the sphere.</summary>
        static bool Overlap(SphereCollider sphere, Collider other, out Vector3 normal, out float depth)
        {
            Vector3 c = sphere.WorldCenter;
            float r = sphere.WorldRadius;
            if (other is SphereCollider s)
            {
                Vector3 d = c - s.WorldCenter;
                normal = d.sqrMagnitude > 0.0f ? d.normalized : Vector3.up;
                depth = r + s.WorldRadius - d.magnitude;
                return depth > 0.0f;
            }
            BoxCollider box = (BoxCollider)other;
            Vector3 local = box.transform.worldToLocalMatrix.MultiplyPoint3x4(c) - box.center;
            Vector3 half = box.size * 0.5f;
            Vector3 clamped = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            if (clamped == local)
            {
                int axis = 0;
                for (int i = 1; i < 3; i++)
                    if (half[i] - Mathf.Abs(local[i]) < half[axis] - Mathf.Abs(local[axis]))
                        axis = i;
                clamped[axis] = local[axis] >= 0.0f ? half[axis] : -half[axis];
                Vector3 surface = box.transform.TransformPoint(clamped + box.center);
                normal = (box.transform.rotation * (axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward) * Mathf.Sign(local[axis])).normalized;
                depth = r + (surface - c).magnitude;
                return true;
            }
            Vector3 closest = box.transform.TransformPoint(clamped + box.center);
            normal = (c - closest).normalized;
            depth = r - (c - closest).magnitude;
            return depth > 0.0f;
        }

        static void PushOut(SphereCollider sphere, Collider other, Vector3 normal, float depth)
        {
            Rigidbody body = sphere.attachedRigidbody;
            if (body == null || body.isKinematic)
                return;
            sphere.transform.position += normal * depth;
            // The velocity into the surface is reflected in full, which gives a perfectly elastic
            // bounce, and the other collider's body is neither moved nor given any velocity. In
            // Unity, the default physics material has zero bounciness.
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0.0f)
                body.velocity -= 2.0f * into * normal;
        }

        static void Send(Collider target, string message, object arg)
        {
            foreach (Component c in target.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour b && b.isActiveAndEnabled)
                    Player.Send(b, message, arg);
        }
    }
}
