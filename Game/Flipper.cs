using UnityEngine;

/// <summary>
/// The player's flipper: one hinge, swung up by its side's flipper input from GameInput and back
/// down when the input is let go. DoubleSidedFlipper is the other kind, driven by both inputs.
/// The flipper body is kinematic and turned by this script around its own up axis, so its
/// rigidbody reports the swing as angular velocity. Contact with Momo is reported to the
/// GameManager, which the challenges and achievements read.
/// </summary>
public class Flipper : MonoBehaviour
{
	/// <summary>
	/// Which flipper input drives it, and which way it swings.
	/// </summary>
	public FlipperDirection Direction;

	/// <summary>
	/// Lets DontGoThroughFlipper on the ball guard this flipper against the ball tunnelling.
	/// </summary>
	public bool UseDontGoThroughFlipper = true;

	/// <summary>
	/// Degrees from the rest position to the up position. A left flipper turns clockwise seen from
	/// above, a right one counter-clockwise, so that each tip swings up the table (+z).
	/// </summary>
	public float FlipAngle = 50f;

	/// <summary>
	/// Degrees per second while swinging up; 1200 takes a 50 degree swing in about 0.04 s.
	/// </summary>
	public float UpSpeed = 1200f;

	/// <summary>
	/// Degrees per second while falling back to rest.
	/// </summary>
	public float DownSpeed = 600f;

	/// <summary>
	/// Momo has to be closer than this for the tunnelling check to look at this flipper.
	/// </summary>
	public float UpdateRange = 150f;

	public AudioClip FlipSound;

	private FlipperState state = FlipperState.Down;
	private bool touchingMomo;
	private Rigidbody touchingBall;
	private float angle;
	private Quaternion restRotation;
	private Plunger plunger;
	private GameObject momo;

	public FlipperState State
	{
		get { return state; }
	}

	public bool TouchingMomo
	{
		get { return touchingMomo; }
	}

	private void Awake()
	{
		restRotation = transform.localRotation;
		// The swing comes from this script, so the body must not fall or be pushed by physics.
		if (rigidbody != null)
			rigidbody.isKinematic = true;
	}

	private void Start()
	{
		plunger = (Plunger)FindObjectOfType(typeof(Plunger));
		findMomo();
	}

	private void Update()
	{
		if (controllingPlunger())
			return;
		bool pressed = (Direction == FlipperDirection.Left) ? GameInput.Instance.FlipperLeftDown : GameInput.Instance.FlipperRightDown;
		if (pressed && FlipSound != null)
			SingletonMonoBehaviour<AudioManager>.Instance.Play(FlipSound);
	}

	private void FixedUpdate()
	{
		float deltaTime = Time.deltaTime;
		if (deltaTime <= 0f)
			return;

		// Read here and not in Update, which comes after the physics step in a frame.
		bool inputHeld = !controllingPlunger()
			&& ((Direction == FlipperDirection.Left) ? GameInput.Instance.FlipperLeft : GameInput.Instance.FlipperRight);
		float target = inputHeld ? FlipAngle : 0f;
		float speed = inputHeld ? UpSpeed : DownSpeed;
		float previousAngle = angle;
		if (angle < target)
			angle = Mathf.Min(angle + speed * deltaTime, target);
		else
			angle = Mathf.Max(angle - speed * deltaTime, target);

		if (inputHeld)
			state = (angle == target) ? FlipperState.Up : FlipperState.GoingUp;
		else
			state = (angle == 0f) ? FlipperState.Down : FlipperState.GoingDown;

		float sign = swingSign();
		transform.localRotation = restRotation * Quaternion.Euler(0f, sign * angle, 0f);

		// Radians per second around the flipper's up axis, as a hinge body would report it.
		Vector3 angularVelocity = transform.up * (sign * (angle - previousAngle) / deltaTime * Mathf.Deg2Rad);
		if (rigidbody != null)
			rigidbody.angularVelocity = angularVelocity;

		if (state == FlipperState.GoingUp && touchingBall != null)
			hitBall(angularVelocity);
	}

	/// <summary>
	/// Whether Momo is near enough for the per-step tunnelling check; true when there is no Momo to
	/// measure against.
	/// </summary>
	public bool FlipperIsInUpdateRange()
	{
		if (momo == null)
			findMomo();
		if (momo == null)
			return true;
		return Vector3.Distance(momo.transform.position, transform.position) < UpdateRange;
	}

	private void OnCollisionEnter(Collision collision)
	{
		onContact(collision.collider);
	}

	private void OnCollisionStay(Collision collision)
	{
		onContact(collision.collider);
	}

	private void OnCollisionExit(Collision collision)
	{
		if (isMomo(collision.collider))
		{
			touchingMomo = false;
			touchingBall = null;
		}
	}

	private void onContact(Collider other)
	{
		if (!isMomo(other))
			return;

		touchingMomo = true;
		touchingBall = other.rigidbody;
		if (GameManager.Instance != null)
		{
			GameManager.Instance.LastContactedFlipper = this;
			GameManager.Instance.LastContactedFlipperTime = Time.time;
		}
	}

	/// <summary>
	/// Gives a ball on the rising flipper at least the speed of the flipper surface under it, in
	/// the direction that surface moves. A ball already moving faster that way is left alone.
	/// </summary>
	private void hitBall(Vector3 angularVelocity)
	{
		if (touchingBall.isKinematic)
			return;

		Vector3 surfaceVelocity = Vector3.Cross(angularVelocity, touchingBall.position - transform.position);
		float surfaceSpeed = surfaceVelocity.magnitude;
		if (surfaceSpeed <= 0f)
			return;

		Vector3 direction = surfaceVelocity / surfaceSpeed;
		float ballSpeed = Vector3.Dot(touchingBall.velocity, direction);
		if (ballSpeed < surfaceSpeed)
			touchingBall.velocity += direction * (surfaceSpeed - ballSpeed);
	}

	/// <summary>
	/// Momo's ball is on layer 8, or 24 in its sleepy form; Cyvitra (layer 12) does not count.
	/// </summary>
	private bool isMomo(Collider other)
	{
		if (other == null)
			return false;
		int layer = other.gameObject.layer;
		return layer == 8 || layer == 24;
	}

	/// <summary>
	/// A left flipper sits at +x (DistanceBetweenFlippers) with its blade towards -x, where a
	/// positive turn around y lifts the tip to +z; a right flipper is its mirror image.
	/// </summary>
	private float swingSign()
	{
		return (Direction == FlipperDirection.Left) ? 1f : -1f;
	}

	private void findMomo()
	{
		BallInAirControl ball = (BallInAirControl)FindObjectOfType(typeof(BallInAirControl));
		if (ball != null)
			momo = ball.gameObject;
	}

	/// <summary>
	/// While the plunger is controlled the flipper input is ignored, because a gamepad pulls the
	/// plunger with the left flipper button.
	/// </summary>
	private bool controllingPlunger()
	{
		return plunger != null && plunger.IsControlled;
	}
}
