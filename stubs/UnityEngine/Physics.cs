// Stand-in for Unity's physics: no rigid-body solver. A Rigidbody keeps velocity; each fixed step
// a non-kinematic body moves by velocity * dt (drag and position constraints applied; no gravity,
// since nothing would hold bodies up). MovePosition/MoveRotation
// move it at once. Sphere and box colliders are overlap-tested
// in world space after every fixed step; OnTriggerEnter/Stay/Exit (one side has any Rigidbody) and
// OnCollisionEnter/Stay/Exit with a Collision (one side has a non-kinematic Rigidbody) reach both
// objects, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112 }

    public static class Physics
    {
        internal static readonly List<Rigidbody> Bodies = new List<Rigidbody>();
        internal static readonly List<Collider> Colliders = new List<Collider>();
        static Dictionary<(Collider, Collider), bool> s_Pairs = new Dictionary<(Collider, Collider), bool>();
        internal static void Clear() { Bodies.Clear(); Colliders.Clear(); s_Pairs.Clear(); }

        internal static void Step(float dt)
        {
            foreach (var rb in Bodies.ToArray())
            {
                var from = rb.transform.position; if (!rb.m_Seen) { rb.m_Seen = true; rb.m_LastPosition = from; }
                rb.m_StepVelocity = (from - rb.m_LastPosition) / dt;
                if (!rb.isKinematic && rb.gameObject.activeInHierarchy)
                {
                    var v = rb.velocity * Mathf.Clamp01(1f - rb.drag * dt); var c = rb.constraints;
                    if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                    if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                    if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                    rb.velocity = v;
                    if (v != Vector3.zero) rb.transform.position = from + v * dt;
                    var w = rb.angularVelocity * Mathf.Clamp01(1f - rb.angularDrag * dt); rb.angularVelocity = w;
                    if ((c & RigidbodyConstraints.FreezeRotation) == 0 && w.sqrMagnitude > 1e-12f)
                        rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * rb.transform.rotation;
                    rb.m_StepVelocity = (rb.transform.position - rb.m_LastPosition) / dt;
                }
                rb.m_LastPosition = rb.transform.position;
            }

            var live = Colliders.FindAll(c => c.enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy);
            var shapes = new Collider.Shape[live.Count]; var boxes = new Bounds[live.Count]; var bodies = new Rigidbody[live.Count];
            for (int i = 0; i < live.Count; i++) { shapes[i] = live[i].GetShape(); boxes[i] = shapes[i].Aabb(); bodies[i] = live[i].attachedRigidbody; }
            var now = new Dictionary<(Collider, Collider), bool>();
            var contacts = new Dictionary<(Collider, Collider), (Vector3, Vector3)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Rigidbody ra = bodies[i], rbb = bodies[j];
                    if (ra == null && rbb == null || ra == rbb) continue;
                    bool trigger = live[i].isTrigger || live[j].isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rbb == null || rbb.isKinematic)) continue;
                    if (!boxes[i].Intersects(boxes[j]) || !Collider.Overlap(shapes[i], shapes[j], out var p, out var n)) continue;
                    var key = live[i].m_InstanceID < live[j].m_InstanceID ? (live[i], live[j]) : (live[j], live[i]);
                    if (!ReferenceEquals(key.Item1, live[i])) n = -n;
                    now[key] = trigger; contacts[key] = (p, n);
                }
            var old = s_Pairs; s_Pairs = now;
            foreach (var kv in now)
            {
                bool stay = old.TryGetValue(kv.Key, out var wasTrigger) && wasTrigger == kv.Value;
                Send(kv.Key.Item1, kv.Key.Item2, kv.Value, stay ? "Stay" : "Enter", contacts[kv.Key]);
            }
            foreach (var kv in old)
                if (!now.ContainsKey(kv.Key) && Alive(kv.Key.Item1) && Alive(kv.Key.Item2)) Send(kv.Key.Item1, kv.Key.Item2, kv.Value, "Exit", (Vector3.zero, Vector3.zero));
        }
        static bool Alive(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        static void Send(Collider a, Collider b, bool trigger, string phase, (Vector3 point, Vector3 normal) contact)
        {
            if (trigger) { Targets(a, "OnTrigger" + phase, b); Targets(b, "OnTrigger" + phase, a); return; }
            Targets(a, "OnCollision" + phase, Collision.Make(a, b, contact.point, contact.normal));
            Targets(b, "OnCollision" + phase, Collision.Make(b, a, contact.point, -contact.normal));
        }
        static void Targets(Collider c, string message, object arg)
        {
            if (!c || !c.gameObject) return;
            foreach (var comp in c.gameObject.m_Components.ToArray()) if (comp is MonoBehaviour) EngineCore.SendMessage(comp, message, arg);
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject)
                foreach (var comp in rb.gameObject.m_Components.ToArray()) if (comp is MonoBehaviour) EngineCore.SendMessage(comp, message, arg);
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f, m_Drag, m_AngularDrag = 0.05f;
        [SerializeField] private bool m_UseGravity = true, m_IsKinematic;
        [SerializeField] private RigidbodyConstraints m_Constraints;
        [NonSerialized] internal Vector3 m_LastPosition, m_StepVelocity;
        [NonSerialized] internal bool m_Seen;
        internal override void OnAttached() { Physics.Bodies.Add(this); }
        internal override void OnRemoved() { Physics.Bodies.Remove(this); }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            float dt = Time.fixedDeltaTime;
            // The velocity changes as soon as AddForce returns, scaled by the current
            // fixedDeltaTime for Force and Acceleration, so reading velocity right after the call
            // shows the change; Unity applies added forces during the next physics step, so
            // velocity reads unchanged until then.
            velocity += mode == ForceMode.Force ? f * (dt / m_Mass) : mode == ForceMode.Acceleration ? f * dt : mode == ForceMode.Impulse ? f / m_Mass : f;
        }
    }

    public struct ContactPoint
    {
        internal Vector3 m_Point, m_Normal; internal Collider m_This, m_Other;
        public Vector3 point => m_Point;
    }

    public class Collision
    {
        ContactPoint[] m_Contacts;
        public Collider collider { get; private set; }
        public Rigidbody rigidbody { get; private set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
        public Vector3 relativeVelocity { get; private set; }
        public ContactPoint[] contacts => m_Contacts;
        internal static Collision Make(Collider self, Collider other, Vector3 point, Vector3 normal)
        {
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            return new Collision
            {
                collider = other, rigidbody = ro,
                relativeVelocity = (rs != null ? rs.m_StepVelocity : Vector3.zero) - (ro != null ? ro.m_StepVelocity : Vector3.zero),
                m_Contacts = new[] { new ContactPoint { m_Point = point, m_Normal = normal, m_This = self, m_Other = other } }
            };
        }
    }
}
