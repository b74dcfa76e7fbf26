// Stand-in for the Unity engine's physics: rigid bodies that integrate velocity, forces and gravity,
// box colliders that report contacts and triggers, and bodies pushed out of static colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;
        /// <summary>
        /// Step never reads constraints, so in this stub FreezeRotation does not stop torque from
        /// turning the body, unlike Unity, where it locks the body's rotation.
        /// </summary>
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        internal Vector3 force, torque;

        public void AddForce(Vector3 force) { this.force += force; }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddTorque(Vector3 torque) { this.torque += torque; }
        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
    }

    public class Collider : Component
    {
        private static int nextId;
        internal int id = nextId++;
        internal Vector3 min, max;

        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal override Component Clone()
        {
            var clone = (Collider)base.Clone();
            clone.id = nextId++;
            return clone;
        }

        /// <summary>The world box around the collider's turned and scaled corners.</summary>
        internal void UpdateBounds()
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 local = center + Vector3.Scale(size * 0.5f, new Vector3((corner & 1) == 0 ? -1 : 1, (corner & 2) == 0 ? -1 : 1, (corner & 4) == 0 ? -1 : 1));
                Vector3 world = transform.TransformPoint(local);
                min = new Vector3(Math.Min(min.x, world.x), Math.Min(min.y, world.y), Math.Min(min.z, world.z));
                max = new Vector3(Math.Max(max.x, world.x), Math.Max(max.y, world.y), Math.Max(max.z, world.z));
            }
        }
    }

    public class BoxCollider : Collider { }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>Boxes closer than this count as touching, so resting contacts stay put.</summary>
        private const float ContactOffset = 0.01f;

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        private static readonly HashSet<int> ignoredLayers = new HashSet<int>();
        private static Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore) ignoredLayers.Add(key);
            else ignoredLayers.Remove(key);
        }

        internal static void Reset()
        {
            ignoredLayers.Clear();
            contacts.Clear();
        }

        private static bool Ignored(Collider a, Collider b)
        {
            return ignoredLayers.Contains(Math.Min(a.gameObject.layer, b.gameObject.layer) * 32 + Math.Max(a.gameObject.layer, b.gameObject.layer));
        }

        internal static void Step(float dt)
        {
            List<GameObject> live = GameObject.Live().ToList();
            foreach (Rigidbody body in live.SelectMany(go => go.components).OfType<Rigidbody>().ToList())
            {
                if (!body.isKinematic)
                {
                    body.velocity += body.force * (dt / body.mass) + (body.useGravity ? gravity * dt : Vector3.zero);
                    // Torque is divided by mass here, whereas Unity turns torque into angular
                    // acceleration through the body's inertia tensor.
                    body.angularVelocity += body.torque * (dt / body.mass);
                    body.transform.position += body.velocity * dt;
                    float angle = body.angularVelocity.magnitude * dt * 180 / Mathf.PI;
                    if (angle > 0) body.transform.rotation = Quaternion.AngleAxis(angle, body.angularVelocity) * body.transform.rotation;
                }
                body.force = body.torque = Vector3.zero;
            }

            List<Collider> colliders = live.SelectMany(go => go.components).OfType<Collider>().Where(c => c.enabled).ToList();
            var bodies = new Dictionary<Collider, Rigidbody>();
            foreach (Collider collider in colliders)
            {
                collider.UpdateBounds();
                bodies[collider] = collider.attachedRigidbody;
            }

            foreach (Collider moving in colliders.Where(c => !c.isTrigger && bodies[c] != null && !bodies[c].isKinematic))
            {
                // Dynamic bodies are pushed out only of colliders that have no Rigidbody. In this
                // stub, two moving bodies therefore pass through each other, and a kinematic body
                // does not block them, unlike Unity, which keeps them apart.
                foreach (Collider wall in colliders.Where(c => !c.isTrigger && bodies[c] == null && !Ignored(moving, c)))
                {
                    PushOut(moving, bodies[moving], wall);
                }
            }

            var touching = new Dictionary<long, Collider[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((bodies[a] == null && bodies[b] == null) || bodies[a] == bodies[b] || Ignored(a, b) || !Touching(a, b)) continue;
                    touching[Key(a, b)] = new[] { a, b };
                }
            }
            Dictionary<long, Collider[]> before = contacts;
            contacts = touching;
            // Only Enter and Exit are reported. This stub never sends the OnCollisionStay or
            // OnTriggerStay messages that Unity sends on each physics step while a contact lasts.
            foreach (var pair in touching.Where(p => !before.ContainsKey(p.Key))) Report(pair.Value, "Enter");
            foreach (var pair in before.Where(p => !touching.ContainsKey(p.Key))) Report(pair.Value, "Exit");
        }

        private static long Key(Collider a, Collider b) { return Math.Min(a.id, b.id) * (long)int.MaxValue + Math.Max(a.id, b.id); }

        private static bool Touching(Collider a, Collider b)
        {
            return a.min.x < b.max.x + ContactOffset && b.min.x < a.max.x + ContactOffset
                && a.min.y < b.max.y + ContactOffset && b.min.y < a.max.y + ContactOffset
                && a.min.z < b.max.z + ContactOffset && b.min.z < a.max.z + ContactOffset;
        }

        /// <summary>Moves the body out along the axis of least overlap and stops it moving inward.</summary>
        private static void PushOut(Collider moving, Rigidbody body, Collider wall)
        {
            float[] overlap = {
                Math.Min(moving.max.x - wall.min.x, wall.max.x - moving.min.x),
                Math.Min(moving.max.y - wall.min.y, wall.max.y - moving.min.y),
                Math.Min(moving.max.z - wall.min.z, wall.max.z - moving.min.z) };
            if (overlap.Any(o => o <= 0)) return;
            int axis = Array.IndexOf(overlap, overlap.Min());
            Vector3 normal = axis == 0 ? new Vector3(1, 0, 0) : axis == 1 ? new Vector3(0, 1, 0) : new Vector3(0, 0, 1);
            if (Vector3.Dot((moving.min + moving.max) - (wall.min + wall.max), normal) < 0) normal = -normal;
            body.transform.position += normal * overlap[axis];
            if (Vector3.Dot(body.velocity, normal) < 0) body.velocity -= normal * Vector3.Dot(body.velocity, normal);
            moving.UpdateBounds();
        }

        private static void Report(Collider[] pair, string phase)
        {
            if (pair[0].destroyed || pair[1].destroyed) return;
            bool trigger = pair[0].isTrigger || pair[1].isTrigger;
            for (int side = 0; side < 2; side++)
            {
                Collider self = pair[side], other = pair[1 - side];
                object message = trigger ? (object)other : new Collision { collider = other };
                var targets = new List<GameObject> { self.gameObject };
                Rigidbody body = self.attachedRigidbody;
                if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
                foreach (GameObject target in targets)
                {
                    foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
                    {
                        Engine.Call(behaviour, (trigger ? "OnTrigger" : "OnCollision") + phase, message);
                    }
                }
            }
        }
    }
}
