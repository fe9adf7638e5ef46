/*
 * Holds the rigidbody of the last collider that entered this trigger. Any exit clears it, so other
 * code can poll whether something is touching.
 */
using UnityEngine;

public class ChildCollision: MonoBehaviour {
    public bool HasCollision {
		get { return collidedRigidbody != null; }
	}

	public Rigidbody CollidedRigidbody {
		get { return collidedRigidbody; }
	}

	private Rigidbody collidedRigidbody;

	private void OnTriggerEnter(Collider other) {
		collidedRigidbody = other.rigidbody;

	}

    private void OnTriggerExit() {
		collidedRigidbody = null;
	}
}
