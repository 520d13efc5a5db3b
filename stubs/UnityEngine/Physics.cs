// Plain stand-in for the Unity engine's API (Unity cannot be had here): colliders, rays, trigger
// messages, rigidbodies and the character controller. The ground is the plane y = 0 and slows what
// slides on it; capsules stand upright and boxes are axis-aligned; bodies do not collide with each
// other. As in Unity, a trigger pair needs a body: a Rigidbody or a CharacterController on one side.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public float distance;
    }

    // Each shape is a core (a point, an upright segment or a box) grown by a radius.
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal abstract void Core(out Vector3 min, out Vector3 max, out float radius);

        internal Vector3 World(Vector3 center) => transform.position + transform.rotation * center;

        internal void Upright(Vector3 center, float height, float radius, out Vector3 min, out Vector3 max)
        {
            Vector3 half = new Vector3(0, Math.Max(0, height / 2 - radius), 0);
            min = World(center) - half;
            max = World(center) + half;
        }

        static float Gap(float min, float max, float otherMin, float otherMax) => Math.Max(0, Math.Max(min - otherMax, otherMin - max));

        internal float Distance(Vector3 fromMin, Vector3 fromMax, float fromRadius)
        {
            Core(out Vector3 min, out Vector3 max, out float radius);
            Vector3 gap = new Vector3(Gap(min.x, max.x, fromMin.x, fromMax.x), Gap(min.y, max.y, fromMin.y, fromMax.y), Gap(min.z, max.z, fromMin.z, fromMax.z));
            return gap.magnitude - radius - fromRadius;
        }

        internal float Distance(Vector3 point) => Distance(point, point, 0);

        internal float Bottom
        {
            get
            {
                Core(out Vector3 min, out _, out float radius);
                return min.y - radius;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal override void Core(out Vector3 min, out Vector3 max, out float radius)
        {
            min = max = World(center);
            radius = this.radius;
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        public Vector3 center;

        internal override void Core(out Vector3 min, out Vector3 max, out float radius)
        {
            Upright(center, height, this.radius, out min, out max);
            radius = this.radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        public Vector3 center;

        internal override void Core(out Vector3 min, out Vector3 max, out float radius)
        {
            min = World(center) - size / 2;
            max = World(center) + size / 2;
            radius = 0;
        }
    }

    public class CharacterController : Collider
    {
        public float height = 2, radius = 0.5f;
        public Vector3 center;
        public bool detectCollisions = true;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override void Core(out Vector3 min, out Vector3 max, out float radius)
        {
            Upright(center, height, this.radius, out min, out max);
            radius = this.radius;
        }

        // Moves by the motion and stops at the ground.
        public void Move(Vector3 motion)
        {
            // Move returns nothing here, unlike Unity's Move, which returns the CollisionFlags of
            // what the move touched.
            if (!enabled) return;
            Vector3 start = transform.position;
            transform.position += motion;
            if (Bottom < 0) transform.position += new Vector3(0, -Bottom, 0);
            isGrounded = Bottom <= 1e-3f;
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public bool isKinematic;

        /// <summary>
        /// The change lands on velocity at once; Unity's default ForceMode.Force applies the same
        /// change at the next physics step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;

        // A push away from the position that falls to zero at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            if (away.magnitude < explosionRadius)
            {
                AddForce((away == Vector3.zero ? Vector3.up : away.normalized) * explosionForce * (1 - away.magnitude / explosionRadius));
            }
        }

        internal void Step(float deltaTime)
        {
            if (isKinematic) return;
            // Gravity is a fixed 9.81 downward on every body that is not kinematic; Unity takes
            // Physics.gravity and lets useGravity turn it off.
            velocity.y -= 9.81f * deltaTime;
            transform.position += velocity * deltaTime;
            float bottom = gameObject.components.OfType<Collider>().Where(c => c.enabled).Select(c => c.Bottom).DefaultIfEmpty(transform.position.y).Min();
            if (bottom >= 0) return;
            transform.position += new Vector3(0, -bottom, 0);
            velocity = new Vector3(velocity.x, 0, velocity.z) * Math.Max(0, 1 - 5 * deltaTime) + new Vector3(0, Math.Max(0, velocity.y), 0);
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders() =>
            Engine.Live().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToArray();

        // Every collider that the ray crosses; one that holds the origin is not hit.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            // Unity's rays reach any distance and its RaycastAll results come in no set order,
            // while rays here stop at 10000 units and after 200 marching steps per collider, and
            // hits are sorted nearest first.
            List<RaycastHit> hits = new List<RaycastHit>();
            direction = direction.normalized;
            maxDistance = Math.Min(maxDistance, 10000);
            foreach (Collider collider in Colliders())
            {
                if (collider.Distance(origin) <= 0) continue;
                float distance = 0;
                for (int i = 0; i < 200 && distance <= maxDistance; i++)
                {
                    float step = collider.Distance(origin + direction * distance);
                    if (step < 1e-4f)
                    {
                        hits.Add(new RaycastHit { point = origin + direction * distance, collider = collider, distance = distance });
                        break;
                    }
                    distance += step;
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) =>
            Raycast(start, end - start, out hitInfo, (end - start).magnitude);

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => c.Distance(position) <= radius).ToArray();

        // Bodies move, then each pair of colliders of two objects, one a trigger, that begins or
        // ends touching is told so.
        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody body in Engine.Live().SelectMany(g => g.components.OfType<Rigidbody>()).ToArray()) body.Step(deltaTime);
            Collider[] colliders = Colliders().ToArray();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !a.isTrigger && !b.isTrigger || !Body(a) && !Body(b)) continue;
                    a.Core(out Vector3 min, out Vector3 max, out float radius);
                    if (b.Distance(min, max, radius) <= 0) touching.Add(a.id < b.id ? (a, b) : (b, a));
                }
            }
            // Only enter and exit are told; Unity also sends OnTriggerStay on each physics step
            // while a pair keeps touching, and OnCollision messages for solid contacts, which
            // never come here.
            foreach ((Collider a, Collider b) in touching.Except(s_Touching).ToArray()) Tell("OnTriggerEnter", a, b);
            foreach ((Collider a, Collider b) in s_Touching.Except(touching).ToArray()) Tell("OnTriggerExit", a, b);
            s_Touching.Clear();
            s_Touching.UnionWith(touching);
        }

        static bool Body(Collider collider) => collider is CharacterController || collider.GetComponent<Rigidbody>() != null;

        static void Tell(string message, Collider a, Collider b)
        {
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                if (!self || !other || !self.gameObject.activeInHierarchy) continue;
                // Disabled behaviours are skipped here, whereas Unity sends trigger messages to
                // disabled MonoBehaviours as well.
                foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().Where(m => m.enabled).ToArray())
                {
                    Engine.Call(behaviour, message, other);
                }
            }
        }
    }
}
