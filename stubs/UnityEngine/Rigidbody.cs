// Stand-in for UnityEngine.Rigidbody and ConstantForce (see README).
namespace UnityEngine
{
	/// <summary>
	/// A point mass: each fixed step adds gravity, applies drag and moves the transform by the
	/// velocity, unless kinematic; an enabled ConstantForce on the object adds its force too.
	/// Nothing collides; contacts come from the Player.
	/// </summary>
	public class Rigidbody : Component
	{
		[SerializeField] Vector3 m_Velocity;
		[SerializeField] Vector3 m_AngularVelocity;
		[SerializeField] float m_Mass = 1f;
		[SerializeField] float m_Drag;
		[SerializeField] float m_AngularDrag = 0.05f;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_FreezeRotation;
		[SerializeField] RigidbodyInterpolation m_Interpolation;
		[SerializeField] CollisionDetectionMode m_CollisionDetectionMode;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool freezeRotation { get { return m_FreezeRotation; } set { m_FreezeRotation = value; } }
		public RigidbodyInterpolation interpolation { get { return m_Interpolation; } set { m_Interpolation = value; } }
		public CollisionDetectionMode collisionDetectionMode { get { return m_CollisionDetectionMode; } set { m_CollisionDetectionMode = value; } }

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		/// <summary>Changes the velocity at once (a Force or Acceleration as over one fixed step).</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (m_IsKinematic) return;
			switch (mode) {
				case ForceMode.Force: m_Velocity += force / m_Mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: m_Velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: m_Velocity += force / m_Mass; break;
				default: m_Velocity += force; break;
			}
		}

		public void MovePosition(Vector3 position) { transform.position = position; }

		internal override void EngineFixedUpdate()
		{
			if (m_IsKinematic) return;
			float dt = Time.fixedDeltaTime;
			if (m_UseGravity) m_Velocity += Physics.gravity * dt;
			ConstantForce constant = GetComponent<ConstantForce>();
			if (constant != null && constant.isActiveAndEnabled) m_Velocity += constant.force / m_Mass * dt;
			if (m_Drag > 0f) m_Velocity *= Mathf.Clamp01(1f - m_Drag * dt);
			if (m_Velocity != Vector3.zero) transform.position += m_Velocity * dt;
			if (m_FreezeRotation) return;
			if (m_AngularDrag > 0f) m_AngularVelocity *= Mathf.Clamp01(1f - m_AngularDrag * dt);
			float speed = m_AngularVelocity.magnitude;
			if (speed > 1E-06f)
				transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, m_AngularVelocity) * transform.rotation;
		}
	}

	/// <summary>A force the Rigidbody on the same object adds every fixed step while this is enabled.</summary>
	public class ConstantForce : Behaviour
	{
		public Vector3 force;
	}
}
