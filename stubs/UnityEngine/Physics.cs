// Stand-in for Unity's physics (no PhysX): Rigidbody integrates its forces on a flat ground plane at y unchanged,
// never rotates (rotation only where a script sets it), wheels are always grounded. There are no collisions:
// OnCollisionEnter/OnTrigger* are never sent.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Force and Acceleration exist here, with Unity's numeric values; Unity also has Impulse
    /// and VelocityChange.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5 }

    public partial class Rigidbody : Component
    {
        internal static List<Rigidbody> s_Bodies = new List<Rigidbody>();

        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] Vector3 m_CenterOfMass;
        Vector3 m_Velocity, m_AngularVelocity, m_Acceleration, m_AngularAcceleration;

        bool? m_OnWheels;

        public Rigidbody() { s_Bodies.Add(this); }

        /// <summary>
        /// Read-only here; Unity lets scripts set mass.
        /// </summary>
        public float mass => m_Mass;
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public Vector3 centerOfMass { get => m_CenterOfMass; set => m_CenterOfMass = value; }
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 angularVelocity { get => m_AngularVelocity; set => m_AngularVelocity = value; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!m_IsKinematic)
                m_Acceleration += mode == ForceMode.Acceleration ? force : force / m_Mass;
        }
        public void AddRelativeForce(Vector3 force) => AddForce(transform.TransformDirection(force), ForceMode.Force);

        // Torque only changes angularVelocity (which scripts read back); the body is never rotated by it.
        public void AddRelativeTorque(float x, float y, float z)
        {
            // Torque is divided by mass here, whereas Unity divides it by the body's inertia
            // tensor.
            if (!m_IsKinematic)
                m_AngularAcceleration += transform.TransformDirection(new Vector3(x, y, z)) / m_Mass;
        }

        /// <summary>
        /// The linear velocity is returned for every point, whereas Unity adds the velocity from
        /// angular velocity about the centre of mass.
        /// </summary>
        public Vector3 GetPointVelocity(Vector3 worldPoint) => m_Velocity;

        // One fixed step for every active, non-kinematic body.
        internal static void Step(float dt)
        {
            for (int i = 0, n = s_Bodies.Count; i < n; i++)
            {
                Rigidbody rb = s_Bodies[i];
                if (rb.m_Destroyed || rb.m_GameObject == null || rb.m_GameObject.m_IsAsset || !rb.m_GameObject.activeInHierarchy)
                    continue;
                if (!rb.m_IsKinematic)
                {
                    Vector3 v = rb.m_Velocity + rb.m_Acceleration * dt;
                    v.y = 0;
                    // Tyres grip: a body standing on grounded wheels does not slide sideways.
                    Transform t = rb.m_GameObject.m_Transform;
                    rb.m_OnWheels ??= rb.m_GameObject.GetComponentInChildren<WheelCollider>() != null;
                    if (rb.m_OnWheels.Value)
                        v -= t.right * Vector3.Dot(v, t.right);
                    rb.m_Velocity = v;
                    rb.m_AngularVelocity = (rb.m_AngularVelocity + rb.m_AngularAcceleration * dt) * Mathf.Clamp01(1f - rb.m_AngularDrag * dt);
                    t.position += new Vector3(v.x * dt, 0, v.z * dt);
                }
                rb.m_Acceleration = rb.m_AngularAcceleration = Vector3.zero;
            }
        }
    }

    public partial class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                    if (t.m_GameObject.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }
    }

    public partial class BoxCollider : Collider { }

    public partial struct JointSpring
    {
        public float spring;
    }

    public partial struct WheelFrictionCurve
    {
        public float extremumSlip { get; set; }
        public float extremumValue { get; set; }
        public float asymptoteSlip { get; set; }
        public float asymptoteValue { get; set; }
        public float stiffness { get; set; }
    }

    public partial struct WheelHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float force { get; set; }
    }

    // Always grounded on the plane y = 0 under the wheel.
    public partial class WheelCollider : Collider
    {
        [SerializeField] JointSpring m_SuspensionSpring = new JointSpring { spring = 35000f };
        [SerializeField] WheelFrictionCurve m_ForwardFriction = DefaultFriction(0.4f, 1f, 0.8f, 0.5f);
        [SerializeField] WheelFrictionCurve m_SidewaysFriction = DefaultFriction(0.2f, 1f, 0.5f, 0.75f);

        static WheelFrictionCurve DefaultFriction(float es, float ev, float aslip, float av) => new WheelFrictionCurve
        { extremumSlip = es, extremumValue = ev, asymptoteSlip = aslip, asymptoteValue = av, stiffness = 1f };

        public JointSpring suspensionSpring => m_SuspensionSpring;
        public WheelFrictionCurve forwardFriction { get => m_ForwardFriction; set => m_ForwardFriction = value; }
        public WheelFrictionCurve sidewaysFriction { get => m_SidewaysFriction; set => m_SidewaysFriction = value; }
        public float motorTorque { get; set; }
        public bool isGrounded => true;

        public bool GetGroundHit(out WheelHit hit)
        {
            Vector3 p = transform.position;
            Rigidbody rb = attachedRigidbody;
            // The force is always a quarter of the body's weight (1000 mass when no Rigidbody is
            // found), and the contact point is always at y = 0 below the wheel, whatever the load;
            // Unity reports the suspension's real force and contact.
            hit = new WheelHit
            {
                point = new Vector3(p.x, 0, p.z),
                normal = Vector3.up,
                force = (rb != null ? rb.mass : 1000f) * 9.81f / 4f
            };
            return true;
        }
    }

    public partial struct ContactPoint
    {
        public Vector3 point { get; }
    }

    // Never delivered by this stand-in (no collisions); exists for OnCollisionEnter signatures.
    public partial class Collision
    {
        public GameObject gameObject { get; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; } = new ContactPoint[0];
    }
}
