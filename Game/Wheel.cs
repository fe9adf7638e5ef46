using UnityEngine;

/// <summary>
/// A wheel the ball spins. A contact adds spin in the direction the ball pushes the rim; friction
/// slows the wheel down again. OutputValue is the spin as a share of MaxSpeed, signed, so the
/// Elevator it cranks goes up for one direction and down for the other. An inactive wheel takes no
/// spin and outputs 0.
/// </summary>
public class Wheel : MonoBehaviour
{
	public Transform WheelTransform;

	public Vector3 Axis = Vector3.up;

	public float MaxSpeed = 720f;
	public float Friction = 240f;

	public float Sensitivity = 1f;

	/// <summary>
	/// Layers that turn the wheel; 256 is layer 8, the Momo layer.
	/// </summary>
	public LayerMask LayerMask = 256;

	public bool IsActive = true;

	private float speed;

	public float OutputValue
	{
		get { return IsActive && MaxSpeed > 0 ? speed / MaxSpeed : 0f; }
	}

	void Awake()
	{
		if (WheelTransform == null)
			WheelTransform = transform;
	}

	public void Activate(bool activate)
	{
		IsActive = activate;
	}

	void Update()
	{
		if (speed == 0)
			return;
		WheelTransform.localEulerAngles += Axis * (speed * Time.deltaTime);
		float slowDown = Friction * Time.deltaTime;
		if (Mathf.Abs(speed) <= slowDown)
			speed = 0;
		else
			speed += speed > 0 ? -slowDown : slowDown;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (!IsActive || !PhysicsP.CheckWithLayerMask(collision, LayerMask))
			return;
		Vector3 axis = WheelTransform.TransformDirection(Axis).normalized;
		Vector3 point = collision.contacts.Length > 0 ? collision.contacts[0].point : collision.transform.position;
		// Lever arm from the axle to the contact, in the plane of the wheel.
		Vector3 arm = point - WheelTransform.position;
		arm -= axis * Vector3.Dot(arm, axis);
		if (arm.sqrMagnitude < 0.0001f)
			return;
		// The ball's velocity against the wheel as it hits; its body's own velocity is already the
		// one after the contact.
		Vector3 velocity = collision.relativeVelocity;
		// Angular speed the push gives the rim, (arm x velocity) along the axle over arm squared.
		float push = Vector3.Dot(Vector3.Cross(arm, velocity), axis) / arm.sqrMagnitude * Mathf.Rad2Deg;
		speed = Mathf.Clamp(speed + push * Sensitivity, -MaxSpeed, MaxSpeed);
	}
}
