using UnityEngine;

/// <summary>
/// Fry, the companion. He flies after the ball (Following), circles a confused owl until it is
/// defeated or its confusion ends (AttackingGuard), circles Kuton while the boss is vulnerable
/// (AttackingBoss, set by Kuton through AttackCommander), and takes a set place around the ball
/// during dialogues (Talking).
/// </summary>
public class Fry : SingletonMonoBehaviour<Fry>
{
	public float FollowDistance = 25f;
	public float FollowHeight = 15f;

	/// <summary>
	/// How fast he closes in on his place: the share of the distance covered per second.
	/// </summary>
	public float Smoothing = 3f;

	/// <summary>
	/// Attacking: radius, height and speed (degrees per second) of his circle around the owl or boss.
	/// </summary>
	public float AttackRadius = 15f;
	public float AttackHeight = 10f;
	public float AttackCircleSpeed = 180f;

	private FryState state = FryState.Following;
	private GameObject momo;
	private Guard target;
	private float attackAngle;
	private float dialogAngle;
	private float dialogDistance;
	private bool dialogLookAtMomo;

	public FryState State
	{
		get { return state; }
	}

	public bool IsAttacking
	{
		get { return state == FryState.AttackingGuard || state == FryState.AttackingBoss; }
	}

	void Update()
	{
		if (!findMomo())
			return;
		if (state == FryState.AttackingGuard && (target.Defeated || !target.IsVulnerable))
			state = FryState.Following;
		else if (state == FryState.Following && (target = confusedGuard()) != null)
			state = FryState.AttackingGuard;
		Vector3 momoPosition = momo.transform.position;
		Kuton kuton = SingletonMonoBehaviour<Kuton>.Instance;
		if (state == FryState.AttackingBoss && kuton != null || state == FryState.AttackingGuard)
		{
			attackAngle += AttackCircleSpeed * Time.deltaTime;
			Vector3 center = (state == FryState.AttackingGuard ? target.transform : kuton.transform).position;
			moveTo(center + Quaternion.Euler(0, attackAngle, 0) * Vector3.forward * AttackRadius + Vector3.up * AttackHeight);
			lookAt(center);
		}
		else if (state == FryState.Talking)
		{
			moveTo(dialogPosition(momoPosition));
			if (dialogLookAtMomo)
				lookAt(momoPosition);
			else
				transform.rotation = Quaternion.identity;
		}
		else
		{
			moveTo(momoPosition + Vector3.back * FollowDistance + Vector3.up * FollowHeight);
			lookAt(momoPosition);
		}
	}

	public void FollowMomo()
	{
		state = FryState.Following;
	}

	public void AttackCommander()
	{
		state = FryState.AttackingBoss;
	}

	/// <summary>
	/// Puts Fry at once at angleAroundMomo degrees around the ball (0 is in front of it, along the
	/// world's forward axis), distanceToMomo away, facing the ball or facing forward.
	/// </summary>
	public void StartFryDialogMode(float angleAroundMomo, float distanceToMomo, bool lookAtMomo)
	{
		state = FryState.Talking;
		dialogAngle = angleAroundMomo;
		dialogDistance = distanceToMomo;
		dialogLookAtMomo = lookAtMomo;
		if (findMomo())
		{
			transform.position = dialogPosition(momo.transform.position);
			if (lookAtMomo)
				lookAt(momo.transform.position);
			else
				transform.rotation = Quaternion.identity;
		}
	}

	public void EndFryDialogMode()
	{
		state = FryState.Following;
	}

	bool findMomo()
	{
		if (momo == null)
		{
			BallInAirControl ball = (BallInAirControl)FindObjectOfType(typeof(BallInAirControl));
			if (ball != null)
				momo = ball.gameObject;
		}
		return momo != null;
	}

	/// <summary>
	/// A confused owl, open to a hit. One that has not landed is still up with its spawn, out of
	/// the ball's reach.
	/// </summary>
	Guard confusedGuard()
	{
		foreach (Guard guard in FindObjectsOfType(typeof(Guard)))
		{
			if (guard.IsVulnerable && !guard.Defeated && guard.Landed)
				return guard;
		}
		return null;
	}

	Vector3 dialogPosition(Vector3 momoPosition)
	{
		return momoPosition + Quaternion.Euler(0, dialogAngle, 0) * Vector3.forward * dialogDistance + Vector3.up * FollowHeight;
	}

	void moveTo(Vector3 position)
	{
		transform.position = Vector3.Lerp(transform.position, position, Mathf.Min(1f, Time.deltaTime * Smoothing));
	}

	/// <summary>
	/// Turns to the point on the ground plane only, so he stays upright.
	/// </summary>
	void lookAt(Vector3 point)
	{
		point.y = transform.position.y;
		if ((point - transform.position).sqrMagnitude > 0.0001f)
			transform.LookAt(point);
	}
}
