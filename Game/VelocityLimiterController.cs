/*
 * Disables the VelocityLimiter on objects entering this trigger and zeroes their drag; leaving
 * re-enables the limiter but does not restore the drag.
 */
using UnityEngine;

public class VelocityLimiterController : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
		if ( other.GetComponent<VelocityLimiter>() != null )
		{
			other.GetComponent<VelocityLimiter>().enabled = false;
			other.rigidbody.drag = 0;
		}
	}
	void OnTriggerExit(Collider other)
	{
		if ( other.GetComponent<VelocityLimiter>() != null )
		{
			other.GetComponent<VelocityLimiter>().enabled = true;
		}
	}
}
