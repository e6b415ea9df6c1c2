// Stand-in for Unity's physics, without a solver: Box/Sphere/Capsule colliders as world boxes and
// swept spheres, Rigidbody integration with gravity, FixedJoint, a body's velocity into a collider it
// touches taken away (no bounce), collision and trigger messages for touching pairs, and raycasts /
// sphere casts against those shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has VelocityChange, valued 2, which this enum lacks.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    /// <summary>
    /// Unity's enum is UseGlobal = 0, Ignore = 1, Collide = 2. Here UseGlobal is missing and the
    /// other two are numbered from 0.
    /// </summary>
    public enum QueryTriggerInteraction { Ignore, Collide }

    /// <summary>
    /// Layer names come from a fixed table here, where Unity reads the project's layer settings.
    /// This LayerMask also holds no value and has no conversion to or from int, unlike Unity's.
    /// </summary>
    public struct LayerMask
    {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Level", "Paddle", "Pod" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(s_Names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
                if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
            return mask;
        }
    }

    /// <summary>
    /// Unity's ContactPoint also carries thisCollider, otherCollider and separation; only point and
    /// normal exist here.
    /// </summary>
    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public ContactPoint[] contacts;

        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;

        /// <summary>
        /// Unity gives the Rigidbody's transform when the hit collider has one, and the collider's
        /// only otherwise; this stub always gives the collider's.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    // A world-space axis-aligned box, or a sphere swept along the segment A-B (a sphere when A == B).
    internal struct Shape
    {
        public bool Box;
        public Vector3 Center, Extents, A, B;
        public float Radius;

        public static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        // Nearest point of the box, or of the segment.
        public Vector3 Core(Vector3 p)
        {
            if (!Box) return OnSegment(A, B, p);
            Vector3 lo = Center - Extents, hi = Center + Extents;
            return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
        }

        // Signed distance from the surface (negative inside).
        public float Distance(Vector3 p)
        {
            if (!Box) return (p - OnSegment(A, B, p)).magnitude - Radius;
            Vector3 q = new Vector3(Math.Abs(p.x - Center.x), Math.Abs(p.y - Center.y), Math.Abs(p.z - Center.z)) - Extents;
            float inside = Math.Min(Math.Max(q.x, Math.Max(q.y, q.z)), 0);
            return Vector3.Max(q, Vector3.zero).magnitude + inside;
        }

        public Vector3 Normal(Vector3 p)
        {
            if (!Box)
            {
                Vector3 d = p - OnSegment(A, B, p);
                return d.sqrMagnitude > 1e-12f ? d.normalized : Vector3.up;
            }
            Vector3 q = p - Center;
            int axis = 0;
            float best = float.MinValue;
            for (int i = 0; i < 3; i++)
            {
                float out_ = Math.Abs(q[i]) - Extents[i];
                if (out_ > best) { best = out_; axis = i; }
            }
            Vector3 n = Vector3.zero;
            n[axis] = q[axis] < 0 ? -1 : 1;
            return n;
        }

        public Bounds Bounds
        {
            get
            {
                if (Box) return new Bounds(Center, Extents * 2);
                Vector3 r = new Vector3(Radius, Radius, Radius);
                Vector3 lo = Vector3.Min(A, B) - r, hi = Vector3.Max(A, B) + r;
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }

        // Whether the shapes touch; the normal points from b to a.
        public static bool Touch(Shape a, Shape b, out Vector3 point, out Vector3 normal)
        {
            if (a.Box && b.Box)
            {
                Vector3 d = a.Center - b.Center;
                int axis = 0;
                float least = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float overlap = a.Extents[i] + b.Extents[i] - Math.Abs(d[i]);
                    if (overlap < 0) { point = normal = Vector3.zero; return false; }
                    if (overlap < least) { least = overlap; axis = i; }
                }
                normal = Vector3.zero;
                normal[axis] = d[axis] < 0 ? -1 : 1;
                point = (Vector3.Max(a.Center - a.Extents, b.Center - b.Extents) + Vector3.Min(a.Center + a.Extents, b.Center + b.Extents)) * 0.5f;
                return true;
            }
            if (a.Box)
            {
                bool touching = Touch(b, a, out point, out normal);
                normal = -normal;
                return touching;
            }
            // Alternate projections between the two convex cores converge on their nearest points.
            Vector3 p = a.A;
            for (int i = 0; i < 8; i++) p = OnSegment(a.A, a.B, b.Core(p));
            Vector3 q = b.Core(p), gap = p - q;
            float dist = gap.magnitude;
            if (dist > a.Radius + (b.Box ? 0 : b.Radius)) { point = normal = Vector3.zero; return false; }
            normal = dist > 1e-6f ? gap / dist : b.Box ? b.Normal(p) : Vector3.up;
            point = p - normal * b.Distance(p);
            return true;
        }
    }

    public abstract class Collider : Component
    {
        bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        internal Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { return World().Bounds; } }

        internal abstract Shape World();

        internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The world box around the rotated, scaled box.
        internal override Shape World()
        {
            // Unlike Unity's oriented box, a rotated box becomes the larger axis-aligned box
            // around it, so contacts and hits reach past its faces. For example, a unit cube
            // turned 45 degrees about y gets x and z extents of about 0.707 instead of 0.5.
            Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            Quaternion r = transform.rotation;
            Vector3 ax = r * new Vector3(s.x, 0, 0), ay = r * new Vector3(0, s.y, 0), az = r * new Vector3(0, 0, s.z);
            return new Shape
            {
                Box = true,
                Center = transform.TransformPoint(center),
                Extents = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z)),
            };
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shape World()
        {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
            return new Shape { Center = c, A = c, B = c, Radius = radius * MaxAbs(s.x, MaxAbs(s.y, s.z)) };
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal int direction = 1;

        internal override Shape World()
        {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center), axis = Vector3.zero;
            axis[direction] = 1;
            float r = radius * MaxAbs(s[(direction + 1) % 3], s[(direction + 2) % 3]);
            Vector3 half = transform.rotation * axis * Math.Max(height * Math.Abs(s[direction]) * 0.5f - r, 0);
            return new Shape { Center = c, A = c - half, B = c + half, Radius = r };
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float maxAngularVelocity = 7;
        /// <summary>
        /// Internal here, while Unity's Rigidbody.mass is public.
        /// </summary>
        internal float mass = 1;
        public bool useGravity = true, isKinematic;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force) velocity += force / mass * Time.fixedDeltaTime;
            else if (mode == ForceMode.Acceleration) velocity += force * Time.fixedDeltaTime;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
            else velocity += force;
        }

        internal void Integrate(float dt)
        {
            Joint joint = GetComponent<Joint>();
            if (joint != null) { joint.Hold(this); return; }
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            transform.position += velocity * dt;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            // Angular velocity is only clamped here and never damped, while Unity's Rigidbody
            // applies an angular drag of 0.05 by default.
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    // Keeps its body where it was relative to the connected body (or to the world) when connected.
    [RequireComponent(typeof(Rigidbody))]
    public class Joint : Component
    {
        Rigidbody m_Connected;
        Vector3 m_Offset;
        Quaternion m_Turn = Quaternion.identity;

        public Rigidbody connectedBody
        {
            get { return m_Connected; }
            set
            {
                m_Connected = value;
                Quaternion inv = value == null ? Quaternion.identity : Quaternion.Inverse(value.transform.rotation);
                m_Offset = inv * (transform.position - (value == null ? Vector3.zero : value.transform.position));
                m_Turn = inv * transform.rotation;
            }
        }

        /// <summary>
        /// Only the jointed body moves: its pose is set outright from the connected body each step
        /// and nothing acts back on the connected body, whereas Unity's joint solver acts on both
        /// bodies. Its angular velocity is left untouched.
        /// </summary>
        internal void Hold(Rigidbody body)
        {
            Transform to = m_Connected != null ? m_Connected.transform : null;
            body.transform.position = to == null ? m_Offset : to.position + to.rotation * m_Offset;
            body.transform.rotation = to == null ? m_Turn : to.rotation * m_Turn;
            body.velocity = m_Connected != null ? m_Connected.velocity : Vector3.zero;
        }
    }

    public class FixedJoint : Joint { }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static float bounceThreshold = 2;
        static Dictionary<(Collider, Collider), bool> s_Touching = new Dictionary<(Collider, Collider), bool>();

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            bounceThreshold = 2;
            s_Touching.Clear();
        }

        static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Object o in Engine.Live(typeof(Collider)))
                if (((Collider)o).enabled) list.Add((Collider)o);
            return list;
        }

        static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }

        static bool Jointed(Rigidbody a, Rigidbody b)
        {
            Joint ja = a == null ? null : a.GetComponent<Joint>(), jb = b == null ? null : b.GetComponent<Joint>();
            return (ja != null && ja.connectedBody == b) || (jb != null && jb.connectedBody == a);
        }

        // One step after FixedUpdate: move the bodies, take from each non-kinematic body in a touching
        // non-trigger pair its velocity into the other side, then send Enter/Stay/Exit for touching
        // pairs in which one side has a Rigidbody (a non-kinematic one for collisions).
        internal static void Step()
        {
            foreach (Object o in Engine.Live(typeof(Rigidbody))) ((Rigidbody)o).Integrate(Time.fixedDeltaTime);
            List<Collider> cols = Colliders();
            Shape[] shapes = cols.ConvertAll(c => c.World()).ToArray();
            Rigidbody[] bodies = cols.ConvertAll(c => c.attachedRigidbody).ToArray();
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            List<Action> messages = new List<Action>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (ra == rb || (!trigger && !Dynamic(ra) && !Dynamic(rb)) || Jointed(ra, rb)) continue;
                    if (!Shape.Touch(shapes[i], shapes[j], out Vector3 point, out Vector3 normal)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now[key] = trigger;
                    string phase = s_Touching.ContainsKey(key) ? "Stay" : "Enter";
                    if (!trigger) { Stop(ra, -normal); Stop(rb, normal); }
                    if (trigger) messages.Add(() => { Notify(a, ra, "OnTrigger" + phase, b); Notify(b, rb, "OnTrigger" + phase, a); });
                    else messages.Add(() =>
                    {
                        Notify(a, ra, "OnCollision" + phase, Hit(b, rb, point, normal));
                        Notify(b, rb, "OnCollision" + phase, Hit(a, ra, point, -normal));
                    });
                }
            foreach (KeyValuePair<(Collider, Collider), bool> old in s_Touching)
            {
                Collider a = old.Key.Item1, b = old.Key.Item2;
                if (now.ContainsKey(old.Key) || !Present(a) || !Present(b)) continue;
                Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                if (old.Value) messages.Add(() => { Notify(a, ra, "OnTriggerExit", b); Notify(b, rb, "OnTriggerExit", a); });
                else messages.Add(() =>
                {
                    Notify(a, ra, "OnCollisionExit", new Collision { collider = b, rigidbody = rb, contacts = new ContactPoint[0] });
                    Notify(b, rb, "OnCollisionExit", new Collision { collider = a, rigidbody = ra, contacts = new ContactPoint[0] });
                });
            }
            s_Touching = now;
            foreach (Action m in messages) m();
        }

        // The contact response without a bouncy material: the velocity into the contact goes.
        static void Stop(Rigidbody body, Vector3 into)
        {
            // Unity's solver also pushes overlapping bodies apart, applies friction and turns
            // contacts into spin. Here a body keeps its sliding speed along the contact, stays
            // overlapped and gains no spin.
            float speed = Dynamic(body) ? Vector3.Dot(body.velocity, into) : 0;
            if (speed > 0) body.velocity -= into * speed;
        }

        // Unity sends no Exit for a collider that was disabled or destroyed.
        static bool Present(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        static Collision Hit(Collider other, Rigidbody body, Vector3 point, Vector3 normal)
        {
            return new Collision { collider = other, rigidbody = body, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
        }

        // To the collider's object and to its Rigidbody's object, disabled scripts included, as in Unity.
        static void Notify(Collider c, Rigidbody body, string message, object arg)
        {
            SendTo(c.gameObject, message, arg);
            if (body != null && body.gameObject != c.gameObject) SendTo(body.gameObject, message, arg);
        }

        static void SendTo(GameObject go, string message, object arg)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c.m_Awoken && !c.m_Destroyed && go.activeInHierarchy) Engine.Send(c, message, arg);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            List<RaycastHit> hits = Cast(origin, direction, 0, maxDistance, DefaultRaycastLayers, true);
            hitInfo = default(RaycastHit);
            foreach (RaycastHit h in hits)
                if (hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, 0, maxDistance, layerMask, true).ToArray();
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction != QueryTriggerInteraction.Ignore).ToArray();
        }

        // Marches along the ray by the distance to each shape. A ray starting inside a collider misses
        // it; a sphere cast starting in one reports it at distance 0 with point zero, as Unity does.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, bool triggers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !triggers)) continue;
                Shape s = c.World();
                Bounds b = s.Bounds;
                Vector3 toCenter = b.center - origin;
                float along = Vector3.Dot(toCenter, dir), reach = b.extents.magnitude + radius;
                if ((toCenter - dir * along).magnitude > reach || along < -reach || along > maxDistance + reach) continue;
                if (s.Distance(origin) - radius <= 0)
                {
                    if (radius > 0) hits.Add(new RaycastHit { collider = c, point = Vector3.zero, normal = -dir, distance = 0 });
                    continue;
                }
                float t = 0;
                for (int i = 0; i < 200 && t <= maxDistance; i++)
                {
                    Vector3 p = origin + dir * t;
                    float d = s.Distance(p) - radius;
                    if (d < 1e-4f)
                    {
                        Vector3 n = s.Normal(p);
                        hits.Add(new RaycastHit { collider = c, point = p - n * s.Distance(p), normal = n, distance = t });
                        break;
                    }
                    t += d;
                }
            }
            return hits;
        }
    }
}
