using UnityEngine;

/// <summary>
/// Sits on the ball's physics object and caps the speed of its rigidbody each physics step. The
/// direction is kept; only the length of the velocity is cut back. VelocityLimiterController
/// switches it off inside zones where the ball may go faster.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class VelocityLimiter : MonoBehaviour
{
	public float MaxVelocity = 250f;

	private Rigidbody _localRigidbody;

	private void Awake()
	{
		_localRigidbody = rigidbody;
	}

	private void FixedUpdate()
	{
		// A kinematic ball is moved by script (float mode, drains), so its velocity is not used.
		if (_localRigidbody.isKinematic)
			return;

		Vector3 velocity = _localRigidbody.velocity;
		if (velocity.sqrMagnitude > MaxVelocity * MaxVelocity)
		{
			_localRigidbody.velocity = velocity.normalized * MaxVelocity;
		}
	}
}
