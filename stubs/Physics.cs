// Stand-in for the Unity engine's 2D physics (and the 3D Rigidbody as far as the wheel example
// calls it): plain, axis-aligned circles and boxes. Each fixed step integrates the bodies under
// gravity, pushes them out of solid colliders with a bounce and friction, and sends
// OnTriggerEnter2D/OnTriggerExit2D and OnCollisionEnter2D to the scripts of both objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// This value is only stored: no step of this stub turns a body by it, while Unity rotates
        /// the body each step.
        /// </summary>
        public float angularVelocity;
        public float gravityScale = 1f;
        public bool isKinematic;

        /// <summary>Every caller gives an impulse: it changes the velocity at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            // The mode is ignored and there is no mass, so Force acts like Impulse on a body of
            // mass 1. Unity divides by mass and applies Force over the fixed step.
            velocity += force;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }
        /// <summary>
        /// The offset is not turned by the transform's rotation, unlike Unity.
        /// </summary>
        internal Vector2 Center => transform.position + Vector3.Scale(transform.lossyScale, offset);
        internal Vector2 Scale => new Vector2(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float Radius => radius * Math.Max(Scale.x, Scale.y);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal Vector2 Half => new Vector2(size.x * Scale.x, size.y * Scale.y) / 2f;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        /// <summary>Bodies within Skin of a collider touch it; a push-out leaves them Gap apart.</summary>
        const float Skin = 0.01f, Gap = 0.005f;
        static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static List<T> Live<T>() where T : Component => Engine.objects.ToArray()
            .Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>())
            .Where(c => !c.destroyed && (!(c is Behaviour b) || b.enabled)).ToList();

        /// <summary>
        /// Contact between a and b within the skin: the normal pushes a out of b; depth is the overlap.
        /// </summary>
        static bool Touch(Collider2D a, Collider2D b, out Vector2 normal, out float depth, out Vector2 point)
        {
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                bool hit = Touch(b, a, out normal, out depth, out point);
                normal = -normal;
                return hit;
            }
            Vector2 d = a.Center - b.Center;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                float dist = d.magnitude;
                normal = dist > 1e-5f ? d / dist : Vector2.up;
                depth = ca.Radius + cb.Radius - dist;
                point = b.Center + normal * cb.Radius;
            }
            else if (a is CircleCollider2D c)
            {
                Vector2 h = ((BoxCollider2D)b).Half;
                var closest = new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y));
                if (closest.x != d.x || closest.y != d.y)
                {
                    Vector2 away = d - closest;
                    normal = away.normalized;
                    depth = c.Radius - away.magnitude;
                }
                else
                {
                    bool alongX = h.x - Mathf.Abs(d.x) < h.y - Mathf.Abs(d.y);
                    normal = alongX ? new Vector2(Math.Sign(d.x) >= 0 ? 1 : -1, 0) : new Vector2(0, Math.Sign(d.y) >= 0 ? 1 : -1);
                    depth = c.Radius + (alongX ? h.x - Mathf.Abs(d.x) : h.y - Mathf.Abs(d.y));
                    closest = alongX ? new Vector2(normal.x * h.x, d.y) : new Vector2(d.x, normal.y * h.y);
                }
                point = b.Center + closest;
            }
            else
            {
                Vector2 ha = ((BoxCollider2D)a).Half, hb = ((BoxCollider2D)b).Half;
                float ox = ha.x + hb.x - Mathf.Abs(d.x), oy = ha.y + hb.y - Mathf.Abs(d.y);
                normal = ox < oy ? new Vector2(d.x >= 0 ? 1 : -1, 0) : new Vector2(0, d.y >= 0 ? 1 : -1);
                depth = Math.Min(ox, oy);
                point = (a.Center + b.Center) / 2f;
            }
            return depth > -Skin;
        }

        internal static void Simulate(float dt)
        {
            List<Rigidbody2D> bodies = Live<Rigidbody2D>();
            foreach (Rigidbody2D body in bodies.Where(b => !b.isKinematic))
            {
                body.velocity += gravity * body.gravityScale * dt;
                Vector3 p = body.transform.position;
                body.transform.position = new Vector3(p.x + body.velocity.x * dt, p.y + body.velocity.y * dt, p.z);
            }

            List<Collider2D> colliders = Live<Collider2D>();
            var nowTriggers = new HashSet<(Collider2D, Collider2D)>();
            var newContacts = new List<(Collider2D, Collider2D, Vector2, Vector2)>();
            var nowContacts = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in colliders)
            {
                Rigidbody2D body = a.attachedRigidbody;
                if (body == null) continue;
                foreach (Collider2D b in colliders)
                {
                    Rigidbody2D other = b.attachedRigidbody;
                    // Between two bodies only the pair in collider-list order is visited, and only
                    // the first one's body is pushed and slowed. Unity moves both bodies according
                    // to their masses.
                    if (other == body || (other != null && colliders.IndexOf(b) < colliders.IndexOf(a))) continue;
                    if (!Touch(a, b, out Vector2 normal, out float depth, out Vector2 point)) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (depth > 0) nowTriggers.Add((a, b));
                        continue;
                    }
                    if (body.isKinematic) continue;
                    Vector2 relative = body.velocity - (other != null ? other.velocity : Vector2.zero);
                    Vector3 p = body.transform.position;
                    float push = Math.Max(depth + Gap, 0);
                    body.transform.position = new Vector3(p.x + normal.x * push, p.y + normal.y * push, p.z);
                    float along = Vector2.Dot(body.velocity, normal);
                    if (along < 0)
                    {
                        // Hard hits bounce back 40%; soft ones stop, so a ball comes to rest.
                        float bounce = along < -2f ? 0.4f : 0f;
                        Vector2 tangent = body.velocity - normal * along;
                        // The same fixed factors serve for every collider. Unity takes friction
                        // and bounciness from physics materials, which this stub lacks.
                        body.velocity = tangent * 0.95f - normal * along * bounce;
                    }
                    nowContacts.Add((a, b));
                    // Only entering is reported. Unity also sends OnCollisionStay2D and
                    // OnCollisionExit2D, and OnTriggerStay2D for triggers.
                    if (!contacts.Contains((a, b))) newContacts.Add((a, b, relative, point));
                }
            }

            foreach ((Collider2D a, Collider2D b) in nowTriggers.Where(t => !triggers.Contains(t)).ToList()) Pair(a, b, "OnTriggerEnter2D");
            foreach ((Collider2D a, Collider2D b) in triggers.Where(t => !nowTriggers.Contains(t)).ToList()) Pair(a, b, "OnTriggerExit2D");
            foreach ((Collider2D a, Collider2D b, Vector2 relative, Vector2 point) in newContacts)
            {
                var hit = new[] { new ContactPoint2D { point = point } };
                SendTo(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, relativeVelocity = -relative, contacts = hit });
                SendTo(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, relativeVelocity = relative, contacts = hit });
            }
            triggers = nowTriggers;
            contacts = nowContacts;
        }

        static void Pair(Collider2D a, Collider2D b, string message)
        {
            SendTo(a.gameObject, message, b);
            SendTo(b.gameObject, message, a);
        }

        static void SendTo(GameObject go, string message, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToArray()) Engine.Send(script, message, arg);
        }

        /// <summary>
        /// The nearest solid collider along the ray; colliders holding the origin and triggers are
        /// not hit (the project's queries start outside colliders and skip triggers).
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            // With no hit the collider is null, as in Unity, but distance stays positive infinity,
            // where Unity's empty result has 0. The result carries no point, normal or fraction.
            var nearest = new RaycastHit2D { distance = float.PositiveInfinity };
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Live<Collider2D>().Where(c => !c.isTrigger))
            {
                Vector2 d = origin - c.Center;
                float enter;
                if (c is CircleCollider2D circle)
                {
                    float r = circle.Radius, along = Vector2.Dot(d, dir), rest = d.magnitude * d.magnitude - r * r;
                    if (rest <= 1e-4f || along * along - rest < 0) continue;
                    enter = -along - (float)Math.Sqrt(along * along - rest);
                }
                else
                {
                    Vector2 h = ((BoxCollider2D)c).Half;
                    if (Mathf.Abs(d.x) <= h.x && Mathf.Abs(d.y) <= h.y) continue;
                    float near = float.NegativeInfinity, far = float.PositiveInfinity;
                    for (int i = 0; i < 2; i++)
                    {
                        float o = i == 0 ? d.x : d.y, v = i == 0 ? dir.x : dir.y, half = i == 0 ? h.x : h.y;
                        if (Math.Abs(v) < 1e-6f)
                        {
                            if (Math.Abs(o) > half) far = float.NegativeInfinity;
                            continue;
                        }
                        float t1 = (-half - o) / v, t2 = (half - o) / v;
                        near = Math.Max(near, Math.Min(t1, t2));
                        far = Math.Min(far, Math.Max(t1, t2));
                    }
                    if (near > far) continue;
                    enter = near;
                }
                if (enter >= 0 && enter <= distance && enter < nearest.distance)
                {
                    nearest = new RaycastHit2D { collider = c, distance = enter };
                }
            }
            return nearest;
        }

        internal static void Clear()
        {
            triggers.Clear();
            contacts.Clear();
        }
    }

    public enum ForceMode { Acceleration }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7f;
        public Vector3 angularVelocity;
        [NonSerialized] Vector3 torque;

        /// <summary>Torque in the body's own axes; Acceleration ignores mass.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => this.torque += transform.rotation * torque;

        /// <summary>
        /// Only spin is tracked here. Angular velocity never turns the transform, and there is no
        /// gravity, linear motion or angular drag, all of which Unity applies.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in Physics2D.Live<Rigidbody>())
            {
                body.angularVelocity += body.torque * dt;
                body.torque = Vector3.zero;
                float speed = body.angularVelocity.magnitude;
                if (speed > body.maxAngularVelocity) body.angularVelocity = body.angularVelocity * (body.maxAngularVelocity / speed);
            }
        }
    }
}
