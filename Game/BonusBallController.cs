/*
 * Drives the ball for a bonus run that happens only in float mode. Speed grows with play time,
 * steering moves the physics object sideways, and crossing a steering threshold plays turn sounds.
 * The physics hooks and FixedUpdate are empty, so in this class the ball moves only through
 * Update.
 */
using System.Collections;
using System.Collections;
using UnityEngine;
using System.Collections;

public class BonusBallController : BallController {

	public float Speed;
	public float Acceleration;
	public AnimationClip CrashAnimation;
	public AudioClip CrashSound;

	protected override void Awake()
	{
		Transform t = transform;
		
		if (BallMomoPrefab)
		{			
			// Creates the physics ball as a child, splits off its visuals, and caches the
			// transforms and animator that Update and the camera read.
			_pinballPhysicsGO = (GameObject)Instantiate(BallMomoPrefab, t.position, t.rotation);
			_roller = _pinballPhysicsGO.GetComponentInChildren<Roller>();
			_roller.SplitVisualsFromPhysicalBallObject();
			_pinballPhysicsGO.transform.parent = t;
			_pinballPhysicsRigidBody = _pinballPhysicsGO.rigidbody;
			_pinballPhysicsTransform = _pinballPhysicsGO.transform;
			
			_pinballVisualsAnimator = _roller.GetComponentInChildren<Animation>();
			_pinballVisualsTransform = _pinballVisualsAnimator.transform.parent;
		}
		
		// Starts in float mode at once, since the run has no launch phase.
		ActivateFloatMode(FloatForwardSpeed, false);
	}

	protected override void Update()
	{
		// Speed up over time
		if (PointsManager.Instance != null) {
			// Acceleration is per second of play time, so with 0.5 and a 0.02 s step Speed grows
			// by 0.01.
			Speed += PointsManager.Instance.DeltaPlayTime * Acceleration;
						
		}

		if (HUDController.Instance != null) {
			HUDController.Instance.HideLifes();			
		}

		float sensitivityThreshold = 0.65f;
		if(_isInFloatMode)
		{
			// _velocity is a per-frame displacement, because the axis is already multiplied by
			// deltaTime.
			_velocity = Vector3.zero;
			
			if(!_controlsAreLocked)
				_velocity.x = (GameInput.Instance.FloatAxis * FloatAxisSensitivity * Time.deltaTime).x;

			
			// Plays FlyTurnStart when the negated axis crosses ±0.65 outward, for example from 0.5
			// to 0.7, unless FlyTurnEnd is still playing for this ball.
			if((-GameInput.Instance.FloatAxis.x > sensitivityThreshold && previousFloatX <= sensitivityThreshold) ||
			   (-GameInput.Instance.FloatAxis.x <-sensitivityThreshold && previousFloatX >=-sensitivityThreshold))
			{
				if(!AudioManager.Instance.IsPlaying(FlyTurnEnd, this))
				{
					AudioManager.Instance.Play(FlyTurnStart, false, this);
				}
			}
			
			// Plays FlyTurnEnd when the axis crosses back inside ±0.65.
			if((-GameInput.Instance.FloatAxis.x < sensitivityThreshold && previousFloatX >= sensitivityThreshold) ||
			   (-GameInput.Instance.FloatAxis.x > -sensitivityThreshold && previousFloatX <= -sensitivityThreshold))
			{
				if(!AudioManager.Instance.IsPlaying(FlyTurnStart, this))
				{
					AudioManager.Instance.Play(FlyTurnEnd, false, this);
				}
			}
			
			previousFloatX = -GameInput.Instance.FloatAxis.x;
			
			// Banks the visuals opposite the axis: an x of 1 gives a z angle of -MaxBankingAngle.
			_pinballVisualsTransform.rotation = Quaternion.Euler(0, 0, -GameInput.Instance.FloatAxis.x * MaxBankingAngle);
		}
		else 
		{
			// Out of float mode, sideways drift decays by 5 percent per frame.
			_velocity.x *= 0.95f;
		}
		
		_pinballPhysicsTransform.position += _velocity;
	}

	void Start() {
		PointsManager.Instance.StartPointsCounter();
	}
	
	protected override void FixedUpdate() {
	}
	
	/// <summary>
	/// Disables the ball's collider so that it is hit no more, then plays the crash animation and
	/// sound and waits the clip's length. After that it removes one EnvironmentSpawner, reports the
	/// level completed and removes this controller.
	/// </summary>
	protected override IEnumerator DoCrash()
	{
		// Stop the ball visual
		_pinballPhysicsRigidBody.GetComponentInChildren<Collider>().enabled = false;
		_pinballVisualsAnimator.Play(CrashAnimation.name);			
		
		AudioManager.Instance.Play(CrashSound);
		
		// Give the animation time to play out
		yield return new WaitForSeconds(CrashAnimation.length);
		
		Destroy(FindObjectOfType(typeof(EnvironmentSpawner)));
		GameManager.Instance.CompletedLevel();
		
		Destroy(this);
	}

	public override void ToggleFloatMomoActive (bool state)
	{

	}
	
	protected override IEnumerator animateToState(BallState state)
	{
		yield return new WaitForEndOfFrame();
	}
	
	public override void ActivatePhysics(float startVelocity, ShootDirection direction)
	{

	}
	
	public override void DeactivatePhysics()
	{

	}

}
