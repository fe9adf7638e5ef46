using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The contacts of the physics stand-in, which has no collision world: they come from the
	/// user's `touch a b` and from the resting contacts a level scene starts with.
	///
	/// A touch moves a's body (its rigidbody's object, else a) the shortest way until a's centre
	/// lies within b's bounds (a body whose bounds already overlap b's stays where it is) and stops
	/// it there (a non-kinematic body's velocity is zeroed), then sends the enter messages at once,
	/// as the engine sends them: OnTriggerEnter(Collider other) when either collider is a trigger,
	/// else OnCollisionEnter(Collision) with the other collider, the velocity relative to it and one
	/// contact point whose normal points from the other body to this one. Each side gets them on its
	/// collider's object and, when that differs, its rigidbody's object.
	///
	/// The contact then stays open: at every physics step the Stay message goes to both sides, and
	/// at the first physics step at which the two bounds no longer overlap (the ball was launched,
	/// flipped, fired out of a drain, carried off by a script or touched to somewhere else) the Exit
	/// message is sent. A contact whose object is destroyed or deactivated, or whose collider is
	/// disabled, ends without an exit, as in Unity. Nothing happens while the game is paused
	/// (no physics steps at time scale 0).
	/// </summary>
	public class TableContacts : MonoBehaviour
	{
		private sealed class Contact
		{
			internal Collider A, B;
			internal bool Trigger;
		}

		private static TableContacts current;

		private readonly List<Contact> open = new List<Contact>();
		private readonly List<KeyValuePair<GameObject, GameObject>> atFirstStep = new List<KeyValuePair<GameObject, GameObject>>();

		/// <summary>
		/// The tracker of the loaded scene; made on first use and gone with the scene.
		/// </summary>
		public static TableContacts Current
		{
			get
			{
				if (current == null)
					current = new GameObject("TableContacts").AddComponent<TableContacts>();
				return current;
			}
		}

		/// <summary>
		/// A resting contact the scene starts with (the ball lying in the plunger lane): it opens at
		/// the first physics step, after every Start, as the engine reports a body that starts
		/// inside a trigger. The objects are looked up then, so a ball spawned in Awake is found.
		/// </summary>
		public static void TouchAtFirstStep(GameObject a, GameObject b)
		{
			Current.atFirstStep.Add(new KeyValuePair<GameObject, GameObject>(a, b));
		}

		/// <summary>
		/// The user's touch: a comes to rest against b and the enter messages are sent. Returns null,
		/// or why nothing was sent (no collider, a disabled or inactive one, or already touching).
		/// </summary>
		public static string Touch(GameObject a, GameObject b)
		{
			Collider ca = ColliderOf(a), cb = ColliderOf(b);
			if (ca == null)
				return "no collider on " + a.name;
			if (cb == null)
				return "no collider on " + b.name;
			if (ca == cb)
				return "an object does not touch itself";
			if (!Alive(ca) || !Alive(cb))
				return (Alive(ca) ? b.name : a.name) + " has no active collider";
			TableContacts tracker = Current;
			if (tracker.Find(ca, cb) != null)
				return a.name + " already touches " + b.name;

			Rigidbody body = ca.attachedRigidbody;
			Vector3 velocity = body != null ? body.velocity : Vector3.zero;
			Bounds ba = ca.bounds, bb = cb.bounds;
			if (!Overlap(ba, bb))
			{
				Transform mover = body != null ? body.transform : ca.transform;
				mover.position += ClosestPoint(bb, ba.center) - ba.center;
			}
			if (body != null && !body.isKinematic)
			{
				body.velocity = Vector3.zero;
				body.angularVelocity = Vector3.zero;
			}

			var contact = new Contact { A = ca, B = cb, Trigger = ca.isTrigger || cb.isTrigger };
			tracker.open.Add(contact);
			Send(contact, "Enter", velocity);
			return null;
		}

		/// <summary>
		/// Whether a contact between the two objects is open.
		/// </summary>
		public static bool AreTouching(GameObject a, GameObject b)
		{
			Collider ca = ColliderOf(a), cb = ColliderOf(b);
			return current != null && ca != null && cb != null && current.Find(ca, cb) != null;
		}

		private void FixedUpdate()
		{
			if (atFirstStep.Count > 0)
			{
				var pairs = atFirstStep.ToArray();
				atFirstStep.Clear();
				foreach (KeyValuePair<GameObject, GameObject> pair in pairs)
				{
					if (pair.Key != null && pair.Value != null)
						Touch(pair.Key, pair.Value);
				}
			}

			foreach (Contact contact in open.ToArray())
			{
				if (!Alive(contact.A) || !Alive(contact.B))
				{
					open.Remove(contact);
				}
				else if (!Overlap(contact.A.bounds, contact.B.bounds))
				{
					open.Remove(contact);
					Send(contact, "Exit", VelocityOf(contact.A));
				}
				else
				{
					Send(contact, "Stay", VelocityOf(contact.A));
				}
			}
		}

		private Contact Find(Collider a, Collider b)
		{
			foreach (Contact contact in open)
			{
				if ((contact.A == a && contact.B == b) || (contact.A == b && contact.B == a))
					return contact;
			}
			return null;
		}

		/// <summary>
		/// The object's own collider, else the first one of its active children (the ball's
		/// collider sits on the physics object under the BallController).
		/// </summary>
		private static Collider ColliderOf(GameObject go)
		{
			if (go == null)
				return null;
			Collider own = go.GetComponent<Collider>();
			return own != null ? own : go.GetComponentInChildren<Collider>();
		}

		private static bool Alive(Collider c)
		{
			return c != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		private static Vector3 VelocityOf(Collider c)
		{
			Rigidbody body = c.attachedRigidbody;
			return body != null ? body.velocity : Vector3.zero;
		}

		private static void Send(Contact contact, string phase, Vector3 velocityOfA)
		{
			Vector3 velocityOfB = VelocityOf(contact.B);
			if (contact.Trigger)
			{
				SendTo(contact.A, "OnTrigger" + phase, contact.B);
				SendTo(contact.B, "OnTrigger" + phase, contact.A);
			}
			else
			{
				SendTo(contact.A, "OnCollision" + phase, MakeCollision(contact.A, contact.B, velocityOfB - velocityOfA));
				SendTo(contact.B, "OnCollision" + phase, MakeCollision(contact.B, contact.A, velocityOfA - velocityOfB));
			}
		}

		private static Collision MakeCollision(Collider self, Collider other, Vector3 relativeVelocity)
		{
			Vector3 selfCentre = self.bounds.center, otherCentre = other.bounds.center;
			Vector3 normal = selfCentre - otherCentre;
			normal = normal.sqrMagnitude > 1E-08f ? normal.normalized : Vector3.up;
			Vector3 point = ClosestPoint(other.bounds, selfCentre);
			return new Collision(other, relativeVelocity, new ContactPoint(point, normal));
		}

		private static void SendTo(Collider side, string message, object argument)
		{
			GameObject own = side.gameObject;
			if (own.activeInHierarchy)
				own.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = side.attachedRigidbody;
			if (body != null && body.gameObject != own && body.gameObject.activeInHierarchy)
				body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
		}

		private static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && amax.x >= bmin.x
				&& amin.y <= bmax.y && amax.y >= bmin.y
				&& amin.z <= bmax.z && amax.z >= bmin.z;
		}

		private static Vector3 ClosestPoint(Bounds b, Vector3 p)
		{
			Vector3 min = b.min, max = b.max;
			return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
		}
	}
}
