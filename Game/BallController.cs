/*
 * Drives the player ball, which switches between physics rolling and a scripted float (flying)
 * mode. Awake spawns the physics prefab, separates its visuals, and hooks up the camera and
 * drain-cannon events. While floating, Update moves the physics transform directly; otherwise it
 * toggles idling from the roller's still timer, and FixedUpdate pushes a floating ball off walls.
 * Mode changes run as coroutines that swap rigidbody settings, ramp height and call
 * animateToState, which sets State and chains each transition clip into its follow-on state.
 * Position is applied to the physics transform and rotation to the separate visuals transform.
 */
using UnityEngine;
using System.Collections;

public class BallController : MonoBehaviour {

	public GameObject BallMomoPrefab;
	public AudioClip KnifeHit;
	public AudioClip FlyTurnStart;
	public AudioClip FlyTurnEnd;
	
	/// <summary>
	/// Set at the start of the activating coroutine and cleared only at the end of the deactivating
	/// one, so the ball keeps moving forward while folding back.
	/// </summary>
	protected bool _isInFloatMode = false;
	/// <summary>
	/// Locked while the unfold plays so sideways input is ignored; forward motion still applies.
	/// </summary>
	protected bool _controlsAreLocked = false;
	private float _floatSpeed;
	public float FloatSpeed { get { return _floatSpeed; } }
	
	protected Vector3 _velocity = new Vector3(0f, 0f, 0f);
	public float ChangeRotationDuration = 1.0f; // transtition speed between ballstate and floatstate
	public float FloatAxisSensitivity = 5f; // Maximum sideways speed in float mode
	public float MaxBankingAngle = 30.0f; // Maximum bank angle in float mode
	public float MaxHeadingAngle = 50.0f;// Maximum turn angle in float mode
	public float FloatForwardSpeed = 90.0f; // Forward speed in float mode
	public float FloatingHeight = 45.0f; // float height
	public float CrashFallLenght = 1.5f; // lenght of crash falling animation
	public AnimationCurve CrashFallCurve = new AnimationCurve ();
	public AnimationCurve RampCurve = new AnimationCurve (); // curve used to go from ball to float
	public Vector3 CameraOnBallOffset = Vector3.zero;
	public Vector3 CameraOnFloatOffset = Vector3.zero;
	public float BallDistance = 150.0f;
	public float FloatDistance = 180.0f;
	
	protected GameObject _pinballPhysicsGO = null;
	protected Transform _pinballPhysicsTransform = null;
	protected Rigidbody _pinballPhysicsRigidBody = null;
	public Roller _roller;
	
	public Transform _pinballVisualsTransform = null;
	public Animation _pinballVisualsAnimator = null;
	
	public void DestroyBall()
	{
		// The shadow and the roller's parent (the visuals) are destroyed one by one; the physics
		// object goes with this object because Awake parents it here.
		Destroy(_pinballPhysicsGO.GetComponent<BallInAirControl>().ShadowObject.gameObject);
		Destroy(_roller.transform.parent.gameObject);
		Destroy(gameObject);
	}
	
	protected virtual void Awake() {
		Transform trans = transform;
		if (BallMomoPrefab)
		{		
			// Spawned at this object's pose and then parented to it.
			_pinballPhysicsGO = (GameObject)Instantiate(BallMomoPrefab, trans.position, trans.rotation);
			_roller = _pinballPhysicsGO.GetComponentInChildren<Roller>();
			_roller.SplitVisualsFromPhysicalBallObject();
		
			_pinballPhysicsGO.transform.parent = trans;
			_pinballPhysicsRigidBody = _pinballPhysicsGO.rigidbody;
			_pinballPhysicsTransform = _pinballPhysicsGO.transform;
			
			_pinballVisualsAnimator = _roller.GetComponentInChildren<Animation>();
			// From here on, rotation is applied to this parent of the animated model and position
			// to the physics transform.
			_pinballVisualsTransform = _pinballVisualsAnimator.transform.parent;
			
			StartCoroutine(FaceLocalForwardAnimation());
		}
		// Cached once; drains created later are not considered by the aim correction in
		// ActivatePhysics.
		_cannonDrains = GameObject.FindObjectsOfType(typeof(CanonDrain));
		
		if(MomoCam.Instance != null)
		{
			MomoCam.Instance.StartFollowing(_pinballPhysicsGO);
			MomoCam.Instance.SetDistance(BallDistance);
		}
	
		// The first clip matches the State set in the inspector. A Floating start skips the unfold
		// blend, and ActivateFloatMode's StopAllCoroutines also cancels the face-forward coroutine
		// started above.
		_pinballVisualsAnimator.Play(toAnimString(State));
		
		if(State == BallState.Floating)
		{
			ActivateFloatMode(FloatForwardSpeed, false);
		}
		
		// Every ball receives every drain event; the handlers compare rigidbodies so only the
		// affected ball reacts.
		GameEventManager.Instance.EnterDrainCannonEvent += OnEnterDrainCannon;
		GameEventManager.Instance.ExitDrainCannonEvent += OnExitDrainCannon;
	}
	
	protected virtual void Update() {
		if (_isInFloatMode) {
			_velocity = Vector3.zero;
			// This is a per-frame displacement, not a speed: at FloatSpeed 90 and a 0.02 s frame
			// the ball moves 1.8 units along z.
			_velocity.z = _floatSpeed * Time.deltaTime;
			if (!_controlsAreLocked)
			{
				// Only the x of FloatAxis is used; with sensitivity 5, x = 1 and a 0.02 s frame
				// this is 0.1 units sideways.
				_velocity.x = (GameInput.Instance.FloatAxis * FloatAxisSensitivity * Time.deltaTime).x;
			}
			
			_pinballPhysicsTransform.position += _velocity;
			// Rotation is set outright from the axis each frame: x = 1 gives a 50° heading and a
			// -30° bank with the defaults.
			_pinballVisualsTransform.rotation = Quaternion.Euler(
				0, GameInput.Instance.FloatAxis.x * MaxHeadingAngle, 
				-GameInput.Instance.FloatAxis.x * MaxBankingAngle);
			
			// Turn sounds fire when the negated axis crosses ±0.65: moving outward past it (e.g.
			// 0.5 to 0.8) plays the start clip, coming back inside plays the end clip. Each is
			// skipped while the other is still playing, and previousFloatX keeps the negated value
			// for the next frame.
			float minDistForSound = 0.65f;
			
			if( (-GameInput.Instance.FloatAxis.x > minDistForSound) && (previousFloatX <= minDistForSound) ||
				(-GameInput.Instance.FloatAxis.x < -minDistForSound) && (previousFloatX >= -minDistForSound) )
			{
				if (!AudioManager.Instance.IsPlaying(FlyTurnEnd, this))
				{
					AudioManager.Instance.Play(FlyTurnStart, false, this);
				}
			}
			
			if( (-GameInput.Instance.FloatAxis.x < minDistForSound) && (previousFloatX >= minDistForSound) ||
				(-GameInput.Instance.FloatAxis.x > -minDistForSound) && (previousFloatX <= -minDistForSound) )
			{
				if (!AudioManager.Instance.IsPlaying(FlyTurnStart, this))
				{
					AudioManager.Instance.Play(FlyTurnEnd, false, this);
				}
			}
			previousFloatX = -GameInput.Instance.FloatAxis.x;
		}
		else {
			// Idling is only entered from Rolling, so transition states are not interrupted; the
			// isKinematic check keeps idling from ending while physics is switched off.
			if (_roller.layStillTimer > 0.3f)
			{
				if (CurrentActivity == BallState.Rolling)
				{
					ActivateIdling();
				}
			}
			else if (CurrentActivity == BallState.Idling && !_pinballPhysicsRigidBody.isKinematic)
			{
				DeactivateIdling();
			}
			
		}
	}
	
	public float previousFloatX = 0;
	
	private bool wallHit = false;
	public bool WallHit { get { return this.wallHit;} }
	
	
	protected virtual void FixedUpdate () {
		
		if (_isInFloatMode) {
			// Assumes the physics object's collider is a SphereCollider.
			var radius = (_pinballPhysicsGO.collider as SphereCollider).radius;

			// Each ray starts two radii to one side, points back across the ball and reaches three
			// radii, so it spans from 2r out on its own side to 1r past the center. Only layer 29
			// is tested.
			Ray leftRay = new Ray(_pinballPhysicsTransform.position + Vector3.left*2*radius, Vector3.right);
			Ray rightRay = new Ray(_pinballPhysicsTransform.position + Vector3.right*2*radius, Vector3.left);
			
			RaycastHit hit;
			if (Physics.Raycast(leftRay, out hit,  radius*3, (1<<29))) {
				// The ball is placed 1.5 radii to the left of the hit point and steering is forced
				// left.
				_pinballPhysicsTransform.transform.position = hit.point + Vector3.left * (radius * 1.5f);
				GameInput.Instance.SetFloatAxisLeft();
				wallHit = true;
			}
			if (Physics.Raycast(rightRay, out hit,  radius*3, (1<<29))) {
				// Pushes right by 3.1r minus the hit distance: a hit at 2r moves the ball 1.1r.
				_pinballPhysicsTransform.transform.position += Vector3.right * ((radius*3.1f) - hit.distance);	
				GameInput.Instance.SetFloatAxisRight();
				wallHit = true;
			}
		} 
	}
	
	// Used to reset per-update code that is flipping "sticky booleans", for example: 
	// FixedUpdate, then Update, then LateUpdate could happen on the same frame (LateUpdate after FixedUpdate in this case can wipe out some global info you may want to use in Update)
	void LateUpdate()
	{
		wallHit = false;
	}
	
	public GameObject VisualObject {
		get { return _pinballVisualsAnimator.transform.parent.gameObject; }
	}
	
	/// <summary>
	/// Shows the drain clip (if any), turns to world forward and waits 2 s; the state stays
	/// BallToDrain until the exit event.
	/// </summary>
	protected virtual void OnEnterDrainCannon(Rigidbody rb)
	{
		if (rb == _pinballPhysicsRigidBody)
		{
			StartCoroutine(animateToState(BallState.BallToDrain));
		}
	}
	
	protected virtual void OnExitDrainCannon(Rigidbody rb)
	{
		if (rb == _pinballPhysicsRigidBody)
		{
			StartCoroutine(animateToState(BallState.DrainToBall));
		}
	}
	
	public virtual void ToggleFloatMomoActive(bool state)
	{
		if(state == true)
		{
			// Aims the camera 60 units ahead along z while floating.
			MomoCam.Instance.FocusOffset = new Vector3(0f, 0f, 60f);
			MomoCam.Instance.SetDistance(FloatDistance);
		}
		else
		{
			MomoCam.Instance.FocusOffset = Vector3.zero;
			MomoCam.Instance.SetDistance(BallDistance);
		}
	}

	/// <summary>
	/// Ignored while already floating, which includes the whole fold-back, since the flag is
	/// cleared only at its end. StopAllCoroutines cancels any running animation chains and face
	/// coroutines.
	/// </summary>
	public void ActivateFloatMode(float floatSpeed, bool blendAnimation) {
		if (!_isInFloatMode) {
			_floatSpeed = floatSpeed;
			StopAllCoroutines();
			StartCoroutine(ActivatingFloatMode(blendAnimation));
		}
	}
	
	public void ActivateFloatMode(float floatSpeed) {
		ActivateFloatMode(floatSpeed, true);
	}

	public void DeactivateFloatMode() {
		if (_isInFloatMode) {
			StopAllCoroutines();
			StartCoroutine(DeactivatingFloatMode());
		}
	}
	
	/// <summary>
	/// Kinematic, rotation frozen, no interpolation and discrete collision, so Update can move the
	/// transform directly.
	/// </summary>
	private IEnumerator ActivatingFloatMode(bool blendAnimation) {
		_isInFloatMode = true;
		_controlsAreLocked = true;
		_pinballPhysicsRigidBody.freezeRotation = true;
		_pinballPhysicsRigidBody.isKinematic = true;
		_pinballPhysicsRigidBody.interpolation = RigidbodyInterpolation.None;
		
		_pinballPhysicsRigidBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
		
		// The turn to world forward runs alongside the unfold.
		FaceWorldForwardAnimation();
		if (blendAnimation) {
			// Waits for the height ramp; the camera change and the unlocking of controls come only
			// after it.
			yield return StartCoroutine(DoUitklapAnimation());
		}
		else {
            // Without blending, State is not changed; Awake relies on it already being Floating.
            _pinballVisualsAnimator.Play(toAnimString(State));
        }
		ToggleFloatMomoActive(true);
		_controlsAreLocked = false;
	}
	
	private IEnumerator ActivatingFloatMode() {
		yield return StartCoroutine(ActivatingFloatMode(true));
	}
	
	private IEnumerator DeactivatingFloatMode() {
		// Folds first, then restores physics. The body must be non-kinematic again before the
		// impulse (200 forward, 15 down, axis x times 10 sideways) can take effect.
		yield return StartCoroutine(DoInklapAnimation());
		ToggleFloatMomoActive(false);
		_pinballPhysicsRigidBody.freezeRotation = false;
		_pinballPhysicsRigidBody.isKinematic = false;
		_pinballPhysicsRigidBody.interpolation = RigidbodyInterpolation.Interpolate;
		_pinballPhysicsRigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		_isInFloatMode = false;
		
		_pinballPhysicsRigidBody.AddForce(new Vector3(GameInput.Instance.FloatAxis.x*10,-15,200), ForceMode.Impulse);
	}
	
	public void Crash()
	{
		// Clearing the flag at once stops Update's float movement and wall pushes during the fall.
		_isInFloatMode = false;
		ToggleFloatMomoActive(false);
		DeactivatePhysics();
		StartCoroutine(DoCrash());
	}
	
	public void GetHit(AudioClip clip, string cause)
	{
		// Always costs a life.
		StartCoroutine(GetHit(clip, cause, true));
	}
	
	public IEnumerator GetHit(AudioClip clip, string cause, bool loseLife)
	{	
		// Physics stays off through the whole BallToDie chain (clip length + 1 s, then Rolling),
		// then restarts with the default 65 units north.
		DeactivatePhysics();
		
		if (loseLife)
		{
			InventoryManager.Instance.LoseLife(cause);
		}
		
		FaceWorldForwardAnimation();
		if (clip != null)
		{
			AudioManager.Instance.Play (clip);
		}
		GameEventManager.Instance.TriggerMomoHit();
		yield return StartCoroutine(animateToState(BallState.BallToDie));
		
		ActivatePhysics();
	}

	/// <summary>
	/// The crash clip runs alongside the fall. Height always starts from FloatingHeight, not the
	/// current y, and drops to 0 over CrashFallLenght along CrashFallCurve.
	/// </summary>
	protected virtual IEnumerator DoCrash() {
		
		_pinballVisualsTransform.rotation = Quaternion.identity;
		StartCoroutine(animateToState(BallState.FloatToCrash));
		float from = FloatingHeight;
		float to = 0.0f;
		Vector3 currentPos = _pinballPhysicsTransform.position;
		float startTime = 0.0f;
		float endTime = CrashFallLenght;
		float currentTime = startTime;

		while (currentTime < endTime) {
			currentTime += Time.deltaTime;
			currentPos = _pinballPhysicsTransform.position;
			currentPos.y = Mathf.Lerp(from, to, CrashFallCurve.Evaluate(currentTime / endTime));
			_pinballPhysicsTransform.position = currentPos;
			yield return new WaitForEndOfFrame();
		}

		// A respawn happens only if a life remains after this loss.
		InventoryManager.Instance.LoseLife("flightcrash");
		if (!InventoryManager.Instance.HasNoLife)
		{
            RespawnAtCheckpoint();
		}
	}

    private void RespawnAtCheckpoint()
    {
        // The clip jumps to its end, but the animation chain still waits the clip length before
        // switching State to Rolling.
        AnimateToState(BallState.FloatToBall);
        _pinballVisualsAnimator[toAnimString(BallState.FloatToBall)].normalizedTime = 1.0f;
        // A zero start velocity stays zero, because the drain correction scales the same value.
        ActivatePhysics(0.0f);
        _isInFloatMode = false;
        // Looked up by object name; if there is none, the level is failed instead.
        GameObject checkPoint = GameObject.Find("CheckPoint");
        if (checkPoint)
        {
            _pinballPhysicsRigidBody.position = checkPoint.transform.position;
        }
        else
        {
			GameManager.Instance.FailedLevel();
        }
		MomoCam.Instance.QuickSetCam = true;
    }

	public void ActivatePhysics(float startVelocity)
	{
        ActivatePhysics(startVelocity, ShootDirection.North);
	}

    public void ActivatePhysics()
    {
        ActivatePhysics(65.0f, ShootDirection.North);
    }

	/// <summary>
	/// North sets the velocity straight along +z. If the nearest CanonDrain is within 100 units and
	/// within 15 on x, 30% of startVelocity is added sideways, away from it. Example: at 65 with a
	/// drain 10 to the right, x velocity becomes -19.5. Other directions launch along the
	/// rigidbody's forward.
	/// </summary>
	public virtual void ActivatePhysics(float startVelocity, ShootDirection direction)
    {
        _pinballPhysicsRigidBody.freezeRotation = false;
        _pinballPhysicsRigidBody.isKinematic = false;
        _pinballPhysicsRigidBody.interpolation = RigidbodyInterpolation.Interpolate;
        _pinballPhysicsRigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		_roller.SetState(RollerState.Physics);
        if (direction == ShootDirection.North)
        {
            _pinballPhysicsRigidBody.velocity = new Vector3(0, 0, startVelocity);
            float smallestDistance = float.PositiveInfinity;
            CanonDrain closestDrain = null;
            foreach (CanonDrain canonDrain in _cannonDrains)
            {
                if (Vector3.Distance(canonDrain.transform.position, _roller.transform.position) < smallestDistance)
                {
                    closestDrain = canonDrain;
                    smallestDistance = Vector3.Distance(canonDrain.transform.position, _roller.transform.position);
                }
            }

            if (closestDrain != null && Vector3.Distance(closestDrain.transform.position, _roller.transform.position) < 100.0f)
            {
                float distanceFromBallXAxis = closestDrain.transform.position.x - _roller.transform.position.x;
                
                if (Mathf.Abs(distanceFromBallXAxis) < 15.0f)
                {
                    _pinballPhysicsRigidBody.velocity = new Vector3(distanceFromBallXAxis < 0 ? startVelocity*0.3f : -startVelocity*0.3f, _pinballPhysicsRigidBody.velocity.y, _pinballPhysicsRigidBody.velocity.z);
                }
            }
        }
        else
        {
            _pinballPhysicsRigidBody.velocity = _pinballPhysicsRigidBody.transform.forward * startVelocity;
        }
	}

	/// <summary>
	/// Collision detection mode is left as it was.
	/// </summary>
	public virtual void DeactivatePhysics()
	{
		_pinballPhysicsRigidBody.freezeRotation = true;
		_pinballPhysicsRigidBody.isKinematic = true;
		_pinballPhysicsRigidBody.interpolation = RigidbodyInterpolation.None;
		_roller.SetState(RollerState.Disabled);
	}
	
	/// <summary>
	/// Turns the visuals 180° to face world backward.
	/// </summary>
	public void ActivateIdling() { ActivateIdling(IdleFacing.Backward); }
	
	/// <summary>
	/// Facings other than Backward or Forward leave the rotation as it is.
	/// </summary>
	public void ActivateIdling(IdleFacing facing) {
		if (facing == IdleFacing.Backward)
		{
			FaceWorldBackwardAnimation();
		}
		else if (facing == IdleFacing.Forward)
		{
			FaceWorldForwardAnimation();
		}
		
		StartCoroutine(animateToState(BallState.BallToIdle));
	}
	
	public void ActivateVictory (IdleFacing facing) {
		StartCoroutine(ActivateVictoryRoutine(facing));
	}
	
	// victory jump happens after idle animation finishes
	public IEnumerator ActivateVictoryRoutine (IdleFacing facing) {
		if (facing == IdleFacing.Backward)
		{
			FaceWorldBackwardAnimation();
		}
		else if (facing == IdleFacing.Forward)
		{
			FaceWorldForwardAnimation();
		}
		
		yield return StartCoroutine(animateToState(BallState.BallToIdle));
		
		StartCoroutine(animateToState(BallState.Victory));
	}
	
	public void DeactivateIdling() {
		// The local re-facing and the unfold-to-roll clip run at the same time.
		StartCoroutine(FaceLocalForwardAnimation());
		StartCoroutine(animateToState(BallState.IdleToBall));
	}

	private IEnumerator DoUitklapAnimation() {
		// The clip chain to Floating runs in parallel; the loop below only ramps height.
		AnimateToState(BallState.BallToFloat);
		
		float from = _pinballPhysicsTransform.position.y;
		float to = FloatingHeight;
		
		Vector3 currentPos = _pinballPhysicsTransform.position;
		float startTime = 0.0f;
		// The rise from the current y to FloatingHeight lasts exactly as long as the unfold clip,
		// along RampCurve.
		float endTime = _pinballVisualsAnimator[toAnimString(BallState.BallToFloat)].length;
		float currentTime = startTime;
		
		while (currentTime < endTime) {
			currentTime += Time.deltaTime;
			currentPos = _pinballPhysicsTransform.position;
			currentPos.y = Mathf.Lerp(from, to, RampCurve.Evaluate(currentTime/endTime));	
			_pinballPhysicsTransform.position = currentPos;
			yield return null;
		} 
		
		// Snaps to the exact height, since the last step's time ratio can pass 1.
		currentPos.y = FloatingHeight;
		_pinballPhysicsTransform.position = currentPos;
	}

	private IEnumerator DoInklapAnimation() {
		
		AnimateToState(BallState.FloatToBall);
		
		float from = FloatingHeight;
		float to = 0.0f;
		
		Vector3 currentPos = _pinballPhysicsTransform.position;
		float startTime = 0.0f;
		// The descent takes twice the fold clip's length, from FloatingHeight down to 0 along the
		// same RampCurve.
		float endTime = _pinballVisualsAnimator[toAnimString(BallState.FloatToBall)].length * 2;
		float currentTime = startTime;
		
		while (currentTime < endTime) {
			currentTime += Time.deltaTime;
			currentPos = _pinballPhysicsTransform.position;
			currentPos.y = Mathf.Lerp(from, to, RampCurve.Evaluate(currentTime/endTime));	
			_pinballPhysicsTransform.position = currentPos;
			yield return null;
		} 
	}
	
	private void FaceWorldForwardAnimation()
	{
		StartCoroutine(FaceWorldAnimation(Quaternion.identity));
	}
	
	private void FaceWorldBackwardAnimation()
	{
		StartCoroutine(FaceWorldAnimation(Quaternion.Euler(0, 180, 0)));
	}
	
	/// <summary>
	/// The start rotation is captured once. Several face coroutines may run at once, and the last
	/// write in a frame wins; t reaches 1 after duration seconds (50 frames at 0.02 s for a
	/// duration of 1).
	/// </summary>
	private IEnumerator FaceWorldAnimation(Quaternion rotateTowards) {
		float time = 0.0f;
		float duration = ChangeRotationDuration;
		Quaternion rotation = _pinballVisualsTransform.rotation;
		while (time < duration) {
			time += Time.deltaTime;
			_pinballVisualsTransform.rotation = Quaternion.Slerp(rotation, rotateTowards, time/duration);
			yield return null;
		}
	}
	
	private IEnumerator FaceLocalForwardAnimation() {
		float time = 0.0f;
		float duration = ChangeRotationDuration;
		Quaternion rotation = _pinballVisualsTransform.localRotation;
		while (time < duration) {
			time += Time.deltaTime;
			_pinballVisualsTransform.localRotation = Quaternion.Slerp(rotation, Quaternion.identity, time/duration);
			yield return null;
		}
	}
	
	public void AnimateToState(BallState state)
	{
		StartCoroutine(animateToState(state));
	}
	
	/// <summary>
	/// State is set at once; transition states play their clip, wait its length and recurse into
	/// the follow-on state, while loop states just play. Earlier chains keep running unless
	/// StopAllCoroutines stops them, and they can still change State when their wait ends.
	/// </summary>
	protected virtual IEnumerator animateToState(BallState state) {
	
		State = state;
	
		switch (state)
		{
		case BallState.BallToIdle:
			_pinballVisualsAnimator.Play(toAnimString(state));
			// Leaves 0.2 s so the idle cross-fade overlaps the end of the clip.
			yield return new WaitForSeconds(_pinballVisualsAnimator[toAnimString(state)].length - 0.2f);
			yield return StartCoroutine(animateToState(BallState.Idling));	
			break;
		case BallState.Idling:
			_pinballVisualsAnimator.CrossFade(toAnimString(state), 0.2f);
			yield return null;
			break;
		case BallState.IdleToBall:
			_pinballVisualsAnimator.Play(toAnimString(state));
			yield return new WaitForSeconds(_pinballVisualsAnimator[toAnimString(state)].length);
			yield return StartCoroutine(animateToState(BallState.Rolling));
			break;
		case BallState.BallToFloat:
			_pinballVisualsAnimator.Play(toAnimString(state));
			yield return new WaitForSeconds(_pinballVisualsAnimator[toAnimString(state)].length);
			yield return StartCoroutine(animateToState(BallState.Floating));
			break;
		case BallState.Floating:
			_pinballVisualsAnimator.Play(toAnimString(state));
			yield return null;
			break;
		case BallState.FloatToBall:
			_pinballVisualsAnimator.Play(toAnimString(state));
			yield return new WaitForSeconds(_pinballVisualsAnimator[toAnimString(state)].length);
			yield return StartCoroutine(animateToState(BallState.Rolling));
			break;
		case BallState.FloatToCrash:
			_pinballVisualsAnimator.Play(toAnimString(state));
			yield return new WaitForSeconds(_pinballVisualsAnimator[toAnimString(state)].length);
			yield return StartCoroutine(animateToState(BallState.Crashing));
			break;
		case BallState.Crashing:
			_pinballVisualsAnimator.Play(toAnimString(state));
			yield return null;
			break;
		case BallState.BallToDie:
			_pinballVisualsAnimator.Play(toAnimString(state));
			yield return new WaitForSeconds(_pinballVisualsAnimator[toAnimString(state)].length + 1.0f);
			StartCoroutine(FaceLocalForwardAnimation());
			yield return StartCoroutine(animateToState(BallState.Rolling));
			
			break;
		case BallState.BallToDrain:
			// The drain clip is optional on a model and is played only if it exists.
			if (_pinballVisualsAnimator.animation.GetClip(toAnimString(state)) != null)
			{
				_pinballVisualsAnimator.Play(toAnimString(state));
			}
			FaceWorldForwardAnimation();
			yield return new WaitForSeconds(2.0f);
			break;
		case BallState.DrainToBall:
			yield return StartCoroutine(animateToState(BallState.Rolling));
			StartCoroutine(FaceLocalForwardAnimation());
			break;
		case BallState.Victory:
			// After 1.35 s the visuals fade back to the idle clip, but State stays Victory.
			_pinballVisualsAnimator.CrossFade(toAnimString(BallState.Victory), 0.15f);
			yield return new WaitForSeconds(1.35f);
			_pinballVisualsAnimator.CrossFade(toAnimString(BallState.Idling), 0.15f);
			break;
		default:
			_pinballVisualsAnimator.Play(toAnimString(state));
			yield return null;
			break;	
		}
	}
	
	/// <summary>
	/// Maps a state to a clip name; Idling prefers "idle IK" when the model has that clip. States
	/// without a case, such as DrainToBall, log and fall back to "Roll".
	/// </summary>
	private string toAnimString(BallState state)
	{
		string anim = string.Empty;
		switch(state)
		{
		case BallState.Rolling:
			anim = "Roll";
			break;	
		case BallState.BallToIdle:
			anim = "ballform to idle";
			break;		
		case BallState.Idling:
			if (_pinballVisualsAnimator.GetClip("idle IK"))
			{
				anim = "idle IK";
			}
			else
			{
				anim = "idle";
			}
			break;	
		case BallState.IdleToBall:
			anim = "idle to ballform";
			break;		
		case BallState.BallToFloat:
			anim = "ballform to float";
			break;
		case BallState.Floating:
			anim = "float loop";
			break;
		case BallState.FloatToBall:
			anim = "float to ballform";
			break;
		case BallState.FloatToCrash:
			anim = "float to falling";
			break;	
		case BallState.Crashing:
			anim = "falling loop";
			break;		
		case BallState.BallToDie:
			anim = "ballform to hitdown";
			break;
		case BallState.BallToDrain:
			anim = "vortex drowning loop";
			break;
		case BallState.Victory:
			anim = "victory jump";
			break;
		default:
            Debug.Log("can't find anim for " + state);
            anim = "Roll";
		    break;
		}
		return anim;
	}
	public Rigidbody PinballRigidBody { get { return _pinballPhysicsRigidBody; } }
	
	/// <summary>
	/// Writing State only records it; setting CurrentActivity starts the animation chain.
	/// </summary>
	public BallState State = BallState.Rolling;
	public BallState CurrentActivity { get {
		return State; 
	}
	set
	{
		StartCoroutine(animateToState(value));
	}}
	
	public bool RollingOnFloor = false;
	
	public bool IsInFloatMode { get { return _isInFloatMode; } }
	
	public void AddToCamera()
	{
		MomoCam.Instance.StartFollowing(_pinballPhysicsGO);
	}
	
	public void RemoveFromCamera()
	{
		MomoCam.Instance.StopFollowing(_pinballPhysicsGO);
	}
	
	/// <summary>
	/// Returns the last float-mode displacement, which is updated only while floating.
	/// </summary>
	public Vector3 GetVelocity() { return _velocity; }
	
	/// <summary>
	/// Filled by FindObjectsOfType in Awake and cast to CanonDrain while looping.
	/// </summary>
	private Object[] _cannonDrains;

    private void OnDestroy()
    {
        BallMomoPrefab = null;
        _pinballPhysicsGO = null;
        _pinballPhysicsTransform = null;
        _pinballPhysicsRigidBody = null;
        _roller = null;
        _pinballVisualsTransform = null;
        _pinballVisualsAnimator = null;
    }
}
