/*
 * Drives a boss through public calls such as Walk, Slap, RapidShots, AimedShots, Whirlwind and
 * AerialAttack. Each attack call stops the running coroutines and starts one attack coroutine,
 * which sets State on entry and returns it to Idle at the end. State decides what a contact
 * reported to OnCollisionWithMomo does: during a dive it hurts Momo, and while Vulnerable it costs
 * the boss a life and scatters pooled loot stars. A bell whose enemies are all killed makes the
 * boss vulnerable for VulnerableDuration seconds, and Fry attacks it meanwhile. Throw and special
 * cooldowns tick down in Update, and the ninja-star and loot-star pools are built once in
 * initialize and then reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The boss's current mode: OnCollisionWithMomo and canBecomeVulnerable branch on it, and the
/// attack coroutines set it when they start and when they finish.
/// </summary>
public enum KutonState { Idle, Hit, Vulnerable, Killing, Slapping, Invulnerable, Attacking, LostLife }

public class Kuton : SingletonMonoBehaviour<Kuton> {
	public KutonState State;
	[HideInInspector]
	public bool SuperKuton;

	private GameObject physicalObject;
	/// <summary>
	/// Local rotation of the collision child at start; the Angle property adds its yaw on top of
	/// this so the base pose is kept.
	/// </summary>
	private Vector3 physicalRotationOffset;
	private Fry fry;
	private GameObject momo;
	private BallController momoBall;
	/// <summary>
	/// Decremented once per hit in loseLife; at zero the hit coroutine plays the defeat sequence
	/// and disables the component.
	/// </summary>
	private int _lifeCount;
	/// <summary>
	/// Seconds spent vulnerable so far. vulnerableActions counts it up to VulnerableDuration,
	/// KutonVulnerable resets it to 0 to extend the window, and KutonHit sets it to the limit to
	/// end the window.
	/// </summary>
	private float vulnerableTimer;
	private GameObject[] starsPool;
	private LootStar[] lootStars;
	private Transform _localTransform;
	private Vector3 areaCenter;
	private NinjaStar[] ninjaStars;
	private float currentSpeed, walkSpeed, whirlwindSpeed;
	private GameObject stalkObject;
	/// <summary>
	/// Set by OnCollisionWithMomo when the stalker marker touches Momo; stalk clears it before its
	/// loop and stops early once it turns true.
	/// </summary>
	public bool stalkedMomo;
	/// <summary>
	/// Update counts these down while they are positive; throws and special attacks are allowed
	/// again once they reach 0 or below.
	/// </summary>
	private float remainingThrowCooldown, remainingSpecialCooldown;
	/// <summary>
	/// Set when the whirlwind ends and while the aerial attack is airborne, and cleared only after
	/// the dive; while it is set, the special cooldown is frozen and SpecialOffCooldown returns
	/// false.
	/// </summary>
	private bool inAir;
	/// <summary>
	/// Multipliers applied to the parameters of the public movement and attack calls; they stay 1
	/// until EnableSuperKuton sets them, so a normal boss uses the parameters as given.
	/// </summary>
	private float WalkSpeedScalar = 1, SlapForceScalar = 1, GroundTimeScalar = 1, AirTimeScalar = 1, WhirlwindDurationScalar = 1, AerialTargetSpeedScalar = 1,
		ThrowPreperationTimeScalar = 1, NumberOfAimedShotsScalar = 1, NumberOfRapidShotsScalar = 1;

	public Bell BellTrigger;
	public GameObject StarPrefab;
	public GameObject NinjaStarPrefab;
	public GameObject Sword;
	public AnimationCurve WhirlwindSpeedUp;
	// sounds
	public AudioClip OnHitSound;
	public AudioClip TakeOffSound, FlySound, LandSound;
	public AudioClip SwordDrawnSound, SwordStartWhirlSound, SwordWhirlSound, SwordEndWhirlSound;
	public AudioClip SwordHitSound, ChargeHitSound, KnifeHitSound, SlapHit;
	// animations
	private Animation anim;
	public AnimationClip idleAnim, walkAnim, vulnerableAnim, hitAnim;
	public AnimationClip prepareKnivesAnim, throwKnifeAnim, startWhirlwindAnim, whirlwindAnim, endWhirlwindAnim;
	public AnimationClip landAnim, flyUpAnim, chargeDownAnim;
	public AnimationClip slapRightAnim, slapLeftAnim;
	// movement
	public float areaRadius;
	public KutonCollision KutonStalker;
	// stats
	public int initLifeCount = 5;
	public float VulnerableDuration = 5f;
	public int MaxStars = 7;
	public float StarLifetime = 3;
	public float StarGravity = 9.81f;
	public float ExplosionForce = 10;
	public float TimeBetweenStars = 0.5f;
	public float AngleBetweenNinjaStars = 20;
	public float throwTime = 2;
	public float minPitch = 0.3f, maxPitch = 1;

	void Start () {
		initialize();
		PlayAnimation(idleAnim);
	}

	/// <summary>
	/// The throw cooldown always ticks, but the special cooldown ticks only on the ground; Fry is
	/// sent back to following Momo whenever it is attacking the boss outside the vulnerable window.
	/// </summary>
	void Update () {
		if (!ThrowsOffCooldown())
            remainingThrowCooldown -= Time.deltaTime;

        if (!InAir() && !SpecialOffCooldown())
            remainingSpecialCooldown -= Time.deltaTime;

        if (State != KutonState.Vulnerable && fry.State == FryState.AttackingBoss)
            fry.FollowMomo();
	}

	// initializing methods

	void initialize() {
		// The starting position becomes the centre of the circular arena that walking, slapping
		// and diving are measured against.
		areaCenter = transform.position;
		anim = GetComponentInChildren<Animation>();
		// objects
		physicalObject = GetComponentInChildren<KutonCollision>().gameObject;
		physicalRotationOffset = physicalObject.transform.localEulerAngles;
		momo = ((BallInAirControl)FindObjectOfType(typeof(BallInAirControl))).gameObject;
		momoBall = momo.transform.parent.GetComponent<BallController>();
		fry = (Fry) FindObjectOfType(typeof(Fry));
		stalkObject = KutonStalker.gameObject;
		// The stalker marker stays hidden until an aerial attack moves it after Momo.
		stalkObject.SetRecursivelyActive(false);
		// bell trigger
		BellTrigger.Triggered += onBellTrigger;
		_localTransform = transform;
		// stars
		_lifeCount = initLifeCount;
		// The sword starts disarmed; only the full-speed phase of the whirlwind enables its
		// collider.
		Sword.collider.enabled = false;
		Sword.layer = 1;
		initializeNinjaStars();
		initializeLootStars();
	}

	/// <summary>
	/// Creates one pooled ninja star per AngleBetweenNinjaStars step of a full circle, truncating:
	/// 20 gives 18 stars and 25 gives 14. createNinjaStar cycles through them.
	/// </summary>
	void initializeNinjaStars() {
		ninjaStars = new NinjaStar[(int) (360 / AngleBetweenNinjaStars)];
		for (int i = 0; i < ninjaStars.Length; i++) {
			GameObject ninjaStar = (GameObject) Instantiate(NinjaStarPrefab, transform.position, Quaternion.identity);
			ninjaStars[i] = ninjaStar.GetComponentInChildren<NinjaStar>();
			ninjaStar.SetRecursivelyActive(false);
		}
	}

	/// <summary>
	/// Loot stars are created as hidden children of the boss with their colliders off, and
	/// explodeStars later shows and launches them; the two arrays share indices.
	/// </summary>
	void initializeLootStars() {
		starsPool = new GameObject[MaxStars];
		lootStars = new LootStar[MaxStars];
		for (int i=0; i < starsPool.Length; i++) {
			GameObject star = (GameObject) Instantiate(StarPrefab, _localTransform.position, Quaternion.identity);
			star.transform.parent = _localTransform;
			star.collider.enabled = false;
			star.SetRecursivelyActive(false);
			starsPool[i] = star;
			lootStars[i] = star.GetComponent<LootStar>();
		}
	}

	/// <summary>
	/// Stores the multipliers used by Walk, Slap, Whirlwind, AerialAttack, RapidShots and
	/// AimedShots; WalkBack reuses the walk speed that was already scaled. Nothing in this class
	/// sets them back to 1.
	/// </summary>
	public void EnableSuperKuton(float walkSpeedScalar, float slapForceScalar, float groundTimeScalar, float airTimeScalar, float whirlwindDurationScalar,
		float aerialTargetSpeedScalar, float throwPreperationTimeScalar, float numberOfAimedShotsScalar, float numberOfRapidShotsScalar) {
		SuperKuton = true;
		WalkSpeedScalar = walkSpeedScalar;
		SlapForceScalar = slapForceScalar;
		GroundTimeScalar = groundTimeScalar;
		AirTimeScalar = airTimeScalar;
		WhirlwindDurationScalar = whirlwindDurationScalar;
		AerialTargetSpeedScalar = aerialTargetSpeedScalar;
		ThrowPreperationTimeScalar = throwPreperationTimeScalar;
		NumberOfAimedShotsScalar = numberOfAimedShotsScalar;
		NumberOfRapidShotsScalar = numberOfRapidShotsScalar;
	}

	// collision methods

	public void OnCollisionWithMomo(GameObject collisionObject) {
		// Each of the following checks runs on its own, so a single call can match more than one
		// branch.
		if (collisionObject == KutonStalker.gameObject)
			stalkedMomo = true;
		// sword hit
		if (collisionObject == Sword) {
			Sword.collider.enabled = false;
			Sword.layer = 1;
			momoBall.StartCoroutine(momo.transform.parent.GetComponent<BallController>().GetHit(SwordHitSound, "Enemy", true));
		}
		// charge or attack hit
		if (collisionObject == physicalObject) {
			switch (State) {
				case KutonState.Killing:
					momoBall.StartCoroutine(momo.transform.parent.GetComponent<BallController>().GetHit(ChargeHitSound, "Enemy", true));
					State = KutonState.Attacking;
					break;
				case KutonState.Vulnerable:
					KutonHit();
					break;
			}
		}
		// ninja star hit
		if (collisionObject.name.Contains(NinjaStarPrefab.name)) {
			StopAllCoroutines();
			destroyNinjaStars();
			momoBall.StartCoroutine(momo.transform.parent.GetComponent<BallController>().GetHit(KnifeHitSound, "Enemy", true));
			State = KutonState.Idle;
		}
	}

	// vulnerable methods

	void onBellTrigger (GameTrigger trig, System.EventArgs args) {
		if (canBecomeVulnerable() && ((Bell) trig).AllEnemiesKilled)
			KutonVulnerable();
	}

	/// <summary>
	/// Allows Idle, Slapping, Attacking, Vulnerable and LostLife; Killing, Invulnerable, Hit and
	/// any other value block it.
	/// </summary>
	bool canBecomeVulnerable() {
		switch (State) {
			case KutonState.Idle:
			case KutonState.Slapping:
			case KutonState.Attacking:
			case KutonState.Vulnerable:
			case KutonState.LostLife:
				return true;
			case KutonState.Killing:
			case KutonState.Invulnerable:
			case KutonState.Hit:
				return false;
		}
		return false;
	}

	/// <summary>
	/// Cancels the current attack, silences the whirl loop, disarms the sword and clears thrown
	/// stars before the window starts. A second call while already vulnerable only resets the
	/// timer, giving a full VulnerableDuration from now.
	/// </summary>
	public void KutonVulnerable() {
		if (State != KutonState.Vulnerable) {
			StopAllCoroutines();
			if (AudioManager.Instance.IsPlaying(SwordWhirlSound, this))
				AudioManager.Instance.Stop(SwordWhirlSound, this);
			Sword.collider.enabled = false;
			Sword.layer = 1;
			destroyNinjaStars();
			// The window runs on AudioManager rather than on this component, so StopAllCoroutines
			// here and in KutonHit does not stop it; it ends through vulnerableTimer instead.
			AudioManager.Instance.StartCoroutine(vulnerableCoroutine());
		}
		else
			vulnerableTimer = 0;
	}

	/// <summary>
	/// Fry attacks during the window and follows Momo afterwards. State goes back to Idle only if
	/// nothing else changed it meanwhile, so the Hit or LostLife set by a hit is kept.
	/// </summary>
	IEnumerator vulnerableCoroutine() {
		State = KutonState.Vulnerable;
		fry.AttackCommander();
		yield return AudioManager.Instance.StartCoroutine(vulnerableActions());
		fry.FollowMomo();
		if (State == KutonState.Vulnerable)
			State = KutonState.Idle;
	}

	/// <summary>
	/// The camera follows the boss for the window; the loop counts scaled frame time, so slow
	/// motion makes the window longer.
	/// </summary>
	IEnumerator vulnerableActions() {
		MomoCam.Instance.StartFollowing(this.gameObject);
		vulnerableTimer = 0;
		PlayAnimation(vulnerableAnim, 0.2f);
		while (vulnerableTimer < VulnerableDuration) {
			vulnerableTimer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		MomoCam.Instance.StopFollowing(this.gameObject);
	}

	// hit

	public void KutonHit() {
		// Ends any running attack or hit coroutine; the vulnerable window runs on AudioManager and
		// ends through the timer set on the next line.
		StopAllCoroutines();
		vulnerableTimer = VulnerableDuration; // in case of sudden hit because of collision
		StartCoroutine(hitCoroutine());
	}

	IEnumerator hitCoroutine() {
		State = KutonState.Hit; // while it is in the state "hit" it cannot receive another hit and cannt become vulnerable
		fry.FollowMomo();
		// The life is removed before LivesLeft is read, so a hit taken with one life left runs the
		// defeat branch.
		loseLife();
		if (LivesLeft > 0)
			StartCoroutine(explodeStars());
		AudioManager.Instance.Play(OnHitSound);
		PlayAnimation(hitAnim);
		if (LivesLeft > 0)
			yield return new WaitForSeconds(hitAnim.length);
		else { // when its life == 0 make him fall with style
            MomoCam.Instance.DistanceCameraMomo *= 0.4f;
			// Time scale steps down one frame at a time from 0.95 to 0.2. The WaitForSeconds calls
			// that follow use scaled time, so the 0.1 s wait at 0.2 takes about 0.5 s of real
			// time.
			Time.timeScale = 0.95f; yield return new WaitForEndOfFrame();
            Time.timeScale = 0.75f; yield return new WaitForEndOfFrame();
            Time.timeScale = 0.55f; yield return new WaitForEndOfFrame();
            Time.timeScale = 0.35f; yield return new WaitForEndOfFrame();
            Time.timeScale = 0.25f; yield return new WaitForEndOfFrame();
            Time.timeScale = 0.2f; yield return new WaitForSeconds(0.1f);
			// Momo is frozen and set idling while the camera is close and time is slowed.
			momoBall.DeactivatePhysics();
			momoBall.ActivateIdling();
            yield return new WaitForSeconds(0.35f);
			anim[hitAnim.name].speed = 0; // stop animation
			yield return new WaitForSeconds(0.1f);
            // Normal time is restored before the component disables itself, so the game does not
            // stay in slow motion.
            Time.timeScale = 1;
			StopAllCoroutines();
			enabled = false;
		}
		State = KutonState.LostLife;
	}

	/// <summary>
	/// Launches every loot star once, in random order, TimeBetweenStars apart. Each star's
	/// direction comes from its index, so the fan of directions is fixed and only the order is
	/// shuffled. With MaxStars 7 the slices are about 51.4 degrees, and at 0.5 s spacing the burst
	/// takes 3.5 s.
	/// </summary>
	IEnumerator explodeStars() {
		List<int> indexs = new List<int>();
		for (int i = 0; i < MaxStars; i++) {
			indexs.Add(i);
		}
		float pieAngle = 360f / MaxStars;
		for (int i = 0; i < MaxStars; i++) {
			int index = indexs[Random.Range(0, indexs.Count)];
			indexs.Remove(index);
			LootStar star = lootStars[index];
			star.Height = 4;
			star.gameObject.SetRecursivelyActive(true);
			star.transform.position = transform.position;
			float angle = pieAngle * index;
			float x = Mathf.Cos(angle * Mathf.Deg2Rad);
			float y = Mathf.Sin(angle * Mathf.Deg2Rad);
			Vector3 gravity = new Vector3(0, -StarGravity, 0);
			// The launch is mostly upward: with ExplosionForce 10 the outward speed is about 0.56
			// and the upward speed is 12.
			Vector3 direction = new Vector3(x * ExplosionForce / 18, ExplosionForce * 1.2f, y * ExplosionForce / 18);
			star.Drop(StarLifetime, direction, gravity, null);
			yield return new WaitForSeconds(TimeBetweenStars);
		}
		indexs.Clear();
	}

	public int LivesLeft {
		get { return _lifeCount; }
	}

	void loseLife() {
		_lifeCount--;
	}

	// bosses phase 1 movement

	public void Walk(float speed) {
		speed *= WalkSpeedScalar;
		walkSpeed = speed;
		currentSpeed = walkSpeed;
		if (Vector3.Distance(transform.position, areaCenter) < areaRadius && !momoDead())
			goToMomo();
		else
			goToCenter();
	}

	public void WalkBack() {
		currentSpeed = walkSpeed;
		goToCenter();
	}

	void goToMomo() {
		Vector3 position = transform.position;
		Vector3 direction = getHorizontalDirection(position, momo.transform.position);
		// The step is min(distance, speed) times frame time, so the boss slows down once closer
		// than currentSpeed units: at speed 10 and distance 4 it moves 4 units per second. If the
		// step would leave the arena, it heads for the edge point nearest Momo instead.
		Vector3 correctedDir = position + direction.normalized * Mathf.Min(direction.magnitude, currentSpeed) * Time.deltaTime;
		if (Vector3.Distance(correctedDir, areaCenter) < areaRadius)
			walkToMomo(correctedDir);
		else
			goNearMomo();
	}

	/// <summary>
	/// Returns true while more than 1 unit from the centre horizontally; within that range it snaps
	/// to the centre and idles facing Momo. The attack coroutines loop on this result to walk home
	/// before attacking, at the speed last set by Walk.
	/// </summary>
	bool goToCenter() {
		Vector3 direction = getHorizontalDirection(transform.position, areaCenter);
		bool move = direction.magnitude > 1;
		if (move)
			walkToCenter(direction);
		else
			standStillAtCenter();
		return move;
	}

	void goNearMomo() {
		Vector3 position = transform.position;
		// The goal is the arena edge point on the line from the centre toward Momo; once within 5
		// units of it, the boss stops and idles facing Momo.
		Vector3 goal = areaCenter + areaRadius * getHorizontalDirection(areaCenter, momo.transform.position).normalized;
		Vector3 direction = getHorizontalDirection(position, goal);
		Vector3 correctedDir = position + direction.normalized * Mathf.Min(direction.magnitude, currentSpeed) * Time.deltaTime;
		if (direction.magnitude > 5)
			walkToMomo(correctedDir);
		else
			standStillNearMomo();
	}

	void walkToMomo(Vector3 newPosition) {
		PlayAnimation(walkAnim, 0.1f);
		transform.position = newPosition;
		lookAt(momo.transform.position);
	}

	void standStillNearMomo() {
		PlayAnimation(idleAnim);
		lookAt(momo.transform.position);
	}

	void walkToCenter(Vector3 direction) {
		PlayAnimation(walkAnim, 0.1f);
		transform.position += direction.normalized * currentSpeed * Time.deltaTime;
		lookAt(areaCenter);
	}

	void standStillAtCenter() {
		PlayAnimation(idleAnim);
		transform.position = areaCenter;
		lookAt(momo.transform.position);
	}

	// slap

	public bool MomoSlapable() {
		Vector3 pos = transform.position;
		Vector3 momoPos = momo.transform.position;
		float distance = getHorizontalDirection(pos, momoPos).magnitude;
		if (distance < 20)
			return true;
		else if (distance < 30) { // calculate movement to smoothen slap, if momo is running towards Kuton
			Vector3 velocity = momo.rigidbody.velocity;
			Vector3 feature = momoPos + velocity * Time.deltaTime;
			float featureDistance = getHorizontalDirection(pos, feature).magnitude;
			if (featureDistance <= distance || velocity.magnitude < 5)
				return true;
		}
		else if (distance < 42) { // slap from behind even if momo runs away
			Vector3 velocity = momo.rigidbody.velocity;
			if (velocity.magnitude < 5)
				return true;
		}
		return false;
	}

	public void Slap(float force) {
		force *= SlapForceScalar;
		StopAllCoroutines();
		StartCoroutine(slapCoroutine(force));
	}

	IEnumerator slapCoroutine(float force) {
		State = KutonState.Slapping;
		yield return StartCoroutine(slapAttack(force));
		State = KutonState.Idle;
	}

	/// <summary>
	/// The sign of the angle MathP.FullAngle gives between the offset to Momo and Momo's horizontal
	/// velocity picks the right or left slap. The launch direction is the body's right vector
	/// turned 45 degrees one way or the other.
	/// </summary>
	IEnumerator slapAttack(float force) {
		Vector3 momoVelocity = momo.rigidbody.velocity;
		momoVelocity.y = 0;
		float angle = MathP.FullAngle(momo.transform.position - transform.position, momoVelocity);
		Vector3 direction = physicalObject.transform.right;
		direction.y = 0;
		if (angle > 0) { // right
			PlayAnimation(slapRightAnim);
			direction = MathP.RotateVector3Around(direction, Vector3.up, -45);
		}
		else { // left
			PlayAnimation(slapLeftAnim);
			direction = MathP.RotateVector3Around(direction, Vector3.up, 45);
		}
		// The hit lands 0.2 s into the slap. Momo's velocity is zeroed first, so the
		// VelocityChange impulse alone sets its new speed.
		yield return new WaitForSeconds(0.2f);
		AudioManager.Instance.Play(SlapHit);
		momo.rigidbody.velocity = Vector3.zero;
		momo.rigidbody.AddForce(direction * force, ForceMode.VelocityChange);
		// Afterwards the boss jumps 10 units toward the centre and keeps sliding there at 0.18
		// times force per second. The slide lasts for the rest of the right-slap clip's length,
		// which is used for both sides.
		direction = getHorizontalDirection(transform.position, areaCenter).normalized;
		transform.position += direction * 10f;
		float i = 0;
		while (i < slapRightAnim.length - 0.2f) {
			transform.position += direction * 0.18f * force * Time.deltaTime;
			i += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
	}

	// ranged attack phase 1

	public void RapidShots(float attackCooldown, float preparationTime, int numberOfShots, float timeBetweenShots, float shotSpeed) {
		preparationTime *= ThrowPreperationTimeScalar;
		numberOfShots = Mathf.CeilToInt(numberOfShots * NumberOfRapidShotsScalar);
		StopAllCoroutines();
		StartCoroutine(rapidShotsCoroutine(attackCooldown, preparationTime, numberOfShots, timeBetweenShots, shotSpeed));
	}

	IEnumerator rapidShotsCoroutine(float attackCooldown, float preparationTime, int numberOfShots, float timeBetweenShots, float shotSpeed) {
		while (goToCenter())
			yield return new WaitForEndOfFrame();
		State = KutonState.Attacking;
		PlayAnimation(prepareKnivesAnim, 0.3f);
		yield return new WaitForSeconds(preparationTime);
		// The throw cooldown is set both before and after the volley, so the full cooldown starts
		// again once the volley ends.
		SetThrowCooldown(attackCooldown);
		yield return StartCoroutine(rapidShotsAttack(numberOfShots, timeBetweenShots, shotSpeed));
		SetThrowCooldown(attackCooldown);
		State = KutonState.Idle;
	}

	IEnumerator rapidShotsAttack(int numberOfShots, float timeBetweenShots, float shotSpeed) {
		PlayAnimation(throwKnifeAnim, 0.1f);
		// Shots are spread evenly around a circle from a random start, so 8 shots are 45 degrees
		// apart. Angles are converted to radians before createNinjaStar and OnThrow use them.
		float angleBetweenShots = (360f) / numberOfShots;
		float firstAngle = Random.Range(0f, 360f);
		int shotNR = 0;
		while (shotNR < numberOfShots) {
			float angle = ((firstAngle + shotNR * angleBetweenShots) % 360f) * Mathf.Deg2Rad;
			createNinjaStar(shotNR, angle, shotSpeed);
			StartCoroutine(OnThrow(angle));
			yield return new WaitForSeconds(timeBetweenShots);
			shotNR++;
		}
		yield return new WaitForSeconds(throwTime); // wait until all ninja stars are in the air
	}

	public void AimedShots(float attackCooldown, float preparationTime, int numberOfShots, float timeBetweenShots, float shotSpeed) {
		preparationTime *= ThrowPreperationTimeScalar;
		numberOfShots = Mathf.CeilToInt(numberOfShots * NumberOfAimedShotsScalar);
		StopAllCoroutines();
		StartCoroutine(aimedShotsCoroutine(attackCooldown, preparationTime, numberOfShots, timeBetweenShots, shotSpeed));
	}

	IEnumerator aimedShotsCoroutine(float attackCooldown, float preparationTime, int numberOfShots, float timeBetweenShots, float shotSpeed) {
		while (goToCenter())
			yield return new WaitForEndOfFrame();
		State = KutonState.Attacking;
		PlayAnimation(prepareKnivesAnim, 0.3f);
		yield return new WaitForSeconds(preparationTime);
		SetThrowCooldown(attackCooldown);
		yield return StartCoroutine(aimedShotsAttack(numberOfShots, timeBetweenShots, shotSpeed));
		SetThrowCooldown(attackCooldown);
		State = KutonState.Idle;
	}

	IEnumerator aimedShotsAttack(int numberOfShots, float timeBetweenShots, float shotSpeed) {
		PlayAnimation(throwKnifeAnim, 0.1f);
		float angle = 0;
		for (int i = 0; i < numberOfShots; i++) {
			// Each shot is re-aimed at Momo's current horizontal position, using Atan2 of the z
			// and x offsets in radians.
			angle = Mathf.Atan2(momo.transform.position.z - transform.position.z, momo.transform.position.x - transform.position.x);
			createNinjaStar(i, angle, shotSpeed);
			StartCoroutine(OnThrow(angle));
			yield return new WaitForSeconds(timeBetweenShots);
		}
		yield return new WaitForSeconds(throwTime); // wait until all ninja stars are in the air
	}

	void createNinjaStar(int shotNumber, float angle, float shotSpeed) {
		// Shot numbers wrap around the pool, so with 18 stars shot 18 reactivates and repositions
		// star 0.
		NinjaStar ninjaStar = ninjaStars[shotNumber % ninjaStars.Length];
		ninjaStar.gameObject.SetRecursivelyActive(true);
		ninjaStar.transform.position = transform.position;
		ninjaStar.StartCoroutine(ninjaStar.Throw(angle, shotSpeed));
	}

	/// <summary>
	/// 1.4 s after each throw, the body replays the throw clip and takes the negated shot angle in
	/// degrees as its yaw.
	/// </summary>
	IEnumerator OnThrow(float angle) {
		yield return new WaitForSeconds(1.4f);
		PlayAnimation(throwKnifeAnim, 0.1f);
		physicalObject.transform.eulerAngles = new Vector3(270, -angle * Mathf.Rad2Deg, 0);
	}

	void destroyNinjaStars() {
		// Only NinjaStar objects that are active and have no parent are hidden.
		foreach (NinjaStar star in FindObjectsOfType(typeof(NinjaStar))) {
			if ((star.transform.parent == null) && star.GetComponentInChildren<NinjaStar>().gameObject.activeInHierarchy)
				star.gameObject.SetRecursivelyActive(false); // not only deactivate but also disable collider
		}
	}

	// whirlwind of death phase 2

	public void Whirlwind(float attackCooldown, float duration, float whirlSpeed) {
		attackCooldown *= GroundTimeScalar;
		duration *= WhirlwindDurationScalar;
		StopAllCoroutines();
		StartCoroutine(whirlwindCoroutine(attackCooldown, duration, whirlSpeed));
	}

	// functional whirlwind
	IEnumerator whirlwindCoroutine(float attackCooldown, float duration, float whirlSpeed) {
		whirlwindSpeed = whirlSpeed;
		State = KutonState.Attacking;
		while (goToCenter())
			yield return new WaitForEndOfFrame();
		PlayAnimation(startWhirlwindAnim, 0.2f);
		AudioManager.Instance.Play(SwordDrawnSound);
		yield return new WaitForSeconds(startWhirlwindAnim.length);
		yield return StartCoroutine(whirlwindAttack(attackCooldown, duration));
		PlayAnimation(endWhirlwindAnim, 0.2f);
		yield return new WaitForSeconds(endWhirlwindAnim.length);
		PlayAnimation(idleAnim, 0.5f);
		yield return new WaitForSeconds(3);
		inAir = true;
		State = KutonState.Idle;
	}

	IEnumerator whirlwindAttack(float attackCooldown, float duration) {
		// Durations over 3 s reserve 1 s for speed-up and 1 s for slow-down, so 6 s spins 1 s up,
		// 4 s at full speed and 1 s down. A duration of 3 s or less spins at full speed the whole
		// time.
		bool withTransition = true;
		if (duration > 3)
			duration -= 2;
		else
			withTransition = false;
		PlayAnimation(whirlwindAnim);
		if (withTransition)
			yield return StartCoroutine(whirlwindSpeedUp(1));
		// The sword can hit Momo only during the full-speed phase.
		Sword.collider.enabled = true;
		Sword.layer = 30;
		yield return StartCoroutine(whirlwindMaxSpeed(attackCooldown, duration));
		Sword.collider.enabled = false;
		Sword.layer = 1;
		if (withTransition)
			yield return StartCoroutine(whirlwindSpeedDown(1));
	}

	IEnumerator whirlwindSpeedUp(float duration) {
		AudioManager.Instance.Play(SwordWhirlSound, true, this);
		float time = 0;
		while (time < duration) {
			// The turn rate follows the WhirlwindSpeedUp curve over normalized time, while the
			// pitch rises from minPitch to maxPitch.
			Angle += WhirlwindSpeedUp.Evaluate(time / duration) * whirlwindSpeed * Time.deltaTime;
			time += Time.deltaTime;
			float pitch = Mathf.Lerp(minPitch, maxPitch, time / duration);
			AudioManager.Instance.SetPitch(SwordWhirlSound, this, pitch);
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator whirlwindMaxSpeed(float attackCooldown, float duration) {
		float time = 0;
		while (time < duration) {
			float pitch = Mathf.Lerp(minPitch, maxPitch, time / duration);
			AudioManager.Instance.SetPitch(SwordWhirlSound, this, pitch);
			if (momoDead()) {
				Sword.collider.enabled = false;
				Sword.layer = 1;
				break;
			}
			// The special cooldown is reset on every frame at full speed, so it starts counting
			// only after the spin stops. If Momo dies, the sword is disarmed and the spin ends
			// early.
			SetSpecialCooldown(attackCooldown);
			Angle += whirlwindSpeed * Time.deltaTime;
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator whirlwindSpeedDown(float duration) {
		// Time runs backwards from duration to 0, so the curve plays in reverse and the pitch
		// falls to minPitch before the loop sound stops.
		float time = duration;
		while (time > 0) {
			float pitch = Mathf.Lerp(minPitch, maxPitch, time / duration);
			AudioManager.Instance.SetPitch(SwordWhirlSound, this, pitch);
			Angle += WhirlwindSpeedUp.Evaluate(time / duration) * whirlwindSpeed * Time.deltaTime;
			time -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		AudioManager.Instance.Stop(SwordWhirlSound, this);
	}

	// aerial attack phase 2

	public void AerialAttack(float aerialTime, float targetSpeed, float diveDuration, bool withFlyUp) {
		aerialTime *= AirTimeScalar;
		targetSpeed *= AerialTargetSpeedScalar;
		StopAllCoroutines();
		StartCoroutine(aerialAttackCoroutine(aerialTime, targetSpeed, diveDuration, withFlyUp));
	}

	IEnumerator aerialAttackCoroutine(float aerialTime, float targetSpeed, float diveDuration, bool withFlyUp) {
		State = KutonState.Invulnerable; // only enemies can kill Momo
		if (withFlyUp)
			yield return StartCoroutine(flyUp());
		// inAir is set before the stalk and cleared only after the dive, so the special cooldown
		// is frozen throughout.
		inAir = true;
		yield return StartCoroutine(stalk(aerialTime, targetSpeed));
		State = KutonState.Killing; // enemies can kill Momo but also Momo can hit enemies on the ground
		yield return StartCoroutine(dive(diveDuration));
		inAir = false;
		State = KutonState.Idle; // Momo can hit Kuton on the ground
	}

	IEnumerator flyUp() {
		// The body's collider is turned off for the flight and only re-enabled on landing in dive.
		physicalObject.collider.enabled = false;
		AudioManager.Instance.Play(TakeOffSound);
		PlayAnimation(flyUpAnim, 0.3f);
		yield return new WaitForSeconds(flyUpAnim.length);
	}

	IEnumerator stalk(float aerialTime, float targetSpeed) {
		stalkObject.SetRecursivelyActive(true);
		stalkObject.transform.position = transform.position;
		AudioManager.Instance.Play(FlySound, true, this);
		stalkedMomo = false;
		float time = 0;
		while (time < aerialTime && !stalkedMomo) {
			Vector3 direction = getHorizontalDirection(stalkObject.transform.position, momo.transform.position);
			// Here the step is capped at targetSpeed times frame time, so the marker reaches Momo
			// instead of overshooting. The chase ends after aerialTime seconds, or as soon as the
			// marker touches Momo.
			stalkObject.transform.position += direction.normalized * Mathf.Min(direction.magnitude, targetSpeed * Time.deltaTime);
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		stalkObject.SetRecursivelyActive(false);
	}

	IEnumerator dive(float diveDuration) {
		float animChargeTime = 0.5f, animLandTime = 0.3f; // fix times, rest of animations depends on diveDuration
		// The charge part of the clip is stretched over diveDuration: with diveDuration 2 the
		// speed is 0.25, so 0.5 s of clip lasts 2 s. The speed is set after PlayAnimation because
		// PlayAnimation resets it to 1.
		float animBackupTime = chargeDownAnim.length - animChargeTime - animLandTime;
		float animSpeed = animChargeTime / diveDuration;
		Vector3 pos = areaCenter + (stalkObject.transform.position - areaCenter) * 1.08f; // diagonal dive, a little bit over the edge
		pos.y = 12;
		transform.position = areaCenter; // turn the right way
		lookAt(pos);
		transform.position = pos;
		PlayAnimation(chargeDownAnim);
		anim[chargeDownAnim.name].speed = animSpeed;
		yield return new WaitForSeconds(diveDuration);
		AudioManager.Instance.Stop(FlySound, this);
		AudioManager.Instance.Play(LandSound);
		// For animLandTime after touchdown the body collider is a trigger; after that it becomes
		// solid again.
		physicalObject.collider.enabled = true;
		physicalObject.collider.isTrigger = true;
		MomoCam.Instance.CameraShake();
		anim[chargeDownAnim.name].speed = 1;
		yield return new WaitForSeconds(animLandTime);
		physicalObject.collider.isTrigger = false;
		// If Momo died, the rest of the clip plays out first. The boss then jumps back to the
		// centre, facing along the line from the centre toward its landing spot, and plays the
		// landing clip.
		if (momoDead()) {
			physicalObject.collider.enabled = false;
			yield return new WaitForSeconds(animBackupTime);
			Vector3 oldPosition = transform.position;
			Vector3 newPosition = areaCenter;
			lookAt(oldPosition + getHorizontalDirection(newPosition, oldPosition).normalized);
			transform.position = newPosition;
			physicalObject.collider.enabled = true;
			PlayAnimation(landAnim);
			yield return new WaitForSeconds(landAnim.length);
		}
		PlayAnimation(idleAnim, 0.3f);
	}

	public void SetThrowCooldown(float duration) {
		remainingThrowCooldown = duration;
	}

	public bool ThrowsOffCooldown() {
		return remainingThrowCooldown <= 0;
	}

	public void SetSpecialCooldown(float duration) {
		remainingSpecialCooldown = duration;
	}

	/// <summary>
	/// Requires the boss to be on the ground as well as the timer to have expired.
	/// </summary>
	public bool SpecialOffCooldown() {
		return !InAir() && remainingSpecialCooldown <= 0;
	}

	// extra methods

	public bool InAir() {
		return inAir;
	}

	/// <summary>
	/// Momo counts as dead whenever its rigidbody is kinematic.
	/// </summary>
	bool momoDead() {
		return momo.rigidbody.isKinematic;
	}

	/// <summary>
	/// Turns the body toward a horizontal target by setting Angle to the angle MathP.FullAngle
	/// gives between the direction and Vector3.back.
	/// </summary>
	void lookAt(Vector3 target) {
		Vector3 direction = getHorizontalDirection(transform.position, target);
		Angle = MathP.FullAngle(direction, Vector3.back);
	}

	public float Angle {
		// Reads and writes yaw relative to the starting local rotation, so the offset's pitch and
		// roll are preserved.
		get { return (physicalObject.transform.localEulerAngles - physicalRotationOffset).y; }
		set { physicalObject.transform.localEulerAngles = physicalRotationOffset + new Vector3(0, value, 0); }
	}

	/// <summary>
	/// Drops the vertical component, so distances and facing ignore height.
	/// </summary>
	Vector3 getHorizontalDirection(Vector3 from, Vector3 to) {
		return new Vector3(to.x - from.x, 0, to.z - from.z);
	}

	/// <summary>
	/// Moves the position areaRadius units toward the centre horizontally; from 30 units out with
	/// radius 50, it ends 20 units past the centre.
	/// </summary>
	Vector3 otherSideOfArea(Vector3 position) {
		Vector3 direction = getHorizontalDirection(position, areaCenter).normalized;
		return position + direction * areaRadius;
	}

	void PlayAnimation(AnimationClip clip) {
		PlayAnimation (clip, 0);
	}

	/// <summary>
	/// Resets the speed to 1 on every call, and starts the clip only if it is not already playing,
	/// so per-frame calls while walking do not restart it. A fadeTime of 0 plays the clip at once;
	/// any other value cross-fades.
	/// </summary>
	void PlayAnimation(AnimationClip clip, float fadeTime) {
		string name = clip.name;
		anim[name].speed = 1;
		if (!anim.IsPlaying(name)) {
			if (fadeTime == 0)
				anim.Play(name);
			else
				anim.CrossFade(name, fadeTime);
		}
	}

	void PlayAnimationDuring(AnimationClip clip, float duration) {
		PlayAnimationDuring (clip, duration, 0);
	}

	void PlayAnimationDuring(AnimationClip clip, float duration, float fadeTime) {
		string name = clip.name;
		// The speed is set so the clip spans duration: a 2 s clip over 4 s plays at 0.5.
		anim[name].speed = clip.length / duration;
		if (!anim.IsPlaying(name)) {
			if (fadeTime == 0)
				anim.Play(name);
			else
				anim.CrossFade(name, fadeTime);
		}
	}

	/// <summary>
	/// Clears the audio clip references before the singleton base teardown runs.
	/// </summary>
	protected override void OnDestroy ()
	{
		OnHitSound = null;
		TakeOffSound = null;
		FlySound = null;
		LandSound = null;
		SwordDrawnSound = null;
		SwordStartWhirlSound = null;
		SwordWhirlSound = null;
		SwordEndWhirlSound = null;
		SwordHitSound = null;
		ChargeHitSound = null;
		KnifeHitSound = null;
		SlapHit = null;
		base.OnDestroy ();
	}
}
