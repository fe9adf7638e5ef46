// Stand-in for UnityEngine.Collision and ContactPoint (see README).
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }

		public ContactPoint(Vector3 point, Vector3 normal) : this()
		{
			this.point = point; this.normal = normal;
		}
	}

	/// <summary>A contact, built by the Player and passed to OnCollisionEnter/Stay/Exit.</summary>
	public class Collision
	{
		/// <summary>
		/// These setters, and ContactPoint's, are public here; in Unity all these properties are
		/// read-only.
		/// </summary>
		public Collider collider { get; set; }
		public Vector3 relativeVelocity { get; set; }
		public ContactPoint[] contacts { get; set; }

		public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			this.collider = collider;
			this.relativeVelocity = relativeVelocity;
			this.contacts = contacts ?? new ContactPoint[0];
		}

		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}
}
