using System.Collections;
using UnityEngine;

/// <summary>
/// A drain with a cannon under it. A ball that stays in its trigger for Delay seconds is
/// swallowed: it costs its owner a life (Momo's inventory, or Cyvitra's counter), and the game
/// event "enter drain cannon" lets the ball play its drowning clip and the guards walk back.
/// After HoldTime the cannon fires the ball back north into play, the guards are left confused
/// and open to a hit for their ConfusedTime, and "exit drain cannon" is raised. It holds one ball
/// at a time.
/// </summary>
public class CanonDrain : MonoBehaviour
{
	public float Delay = 0.5f;

	/// <summary>
	/// Seconds the ball stays inside before it is fired; the ball's drain clip lasts 2 seconds.
	/// </summary>
	public float HoldTime = 2f;

	public Transform ShootPoint;

	/// <summary>
	/// Launch speed north; BallController adds a sideways push away from the drain.
	/// </summary>
	public float ShootSpeed = 100f;

	public bool ConfuseGuards = true;

	/// <summary>
	/// Layer of the Cyvitra ball; every other ball is Momo.
	/// </summary>
	private const int CyvitraLayer = 12;

	private DrainState state = DrainState.Idle;
	private BallController ball;
	private Rigidbody ballBody;
	private bool ballInside;

	/// <summary>
	/// Raised by each new drain and by an abort, so a coroutine of an earlier drain stops.
	/// </summary>
	private int drainNumber;

	public DrainState State
	{
		get { return state; }
	}

	private void OnTriggerEnter(Collider other)
	{
		BallController enteringBall = ballOf(other);
		if (enteringBall == null)
			return;

		if (state == DrainState.Idle)
		{
			ball = enteringBall;
			ballBody = other.rigidbody;
			ballInside = true;
			drainNumber++;
			StartCoroutine(drain(drainNumber));
		}
		else if (other.rigidbody == ballBody)
		{
			ballInside = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.rigidbody != null && other.rigidbody == ballBody)
		{
			ballInside = false;
		}
	}

	/// <summary>
	/// Drops a Cyvitra ball that is in the drain without firing it back, for when its wave is
	/// over. Momo is left alone.
	/// </summary>
	public void AbortCyvitraDrain()
	{
		if (state != DrainState.Idle && ballBody != null && ballBody.gameObject.layer == CyvitraLayer)
		{
			drainNumber++;
			reset();
		}
	}

	private IEnumerator drain(int number)
	{
		state = DrainState.Delayed;
		yield return new WaitForSeconds(Delay);
		if (number != drainNumber)
			yield break;

		// The ball must still be here and rolling, not passing over or carried by a script.
		state = DrainState.DoubleChecking;
		if (!ballInside || ball == null || ballBody == null || ballBody.isKinematic)
		{
			reset();
			yield break;
		}

		state = DrainState.Triggered;
		bool isCyvitra = ballBody.gameObject.layer == CyvitraLayer;
		ball.DeactivatePhysics();
		ballBody.velocity = Vector3.zero;
		ballBody.position = transform.position;
		SingletonMonoBehaviour<GameEventManager>.Instance.TriggerEnterDrainCannon(ballBody);
		loseLife(isCyvitra);

		yield return new WaitForSeconds(HoldTime);
		if (number != drainNumber)
			yield break;

		if (ball != null && ballBody != null)
		{
			Transform exit = (ShootPoint != null) ? ShootPoint : transform;
			ballBody.position = exit.position;
			ball.ActivatePhysics(ShootSpeed, ShootDirection.North);

			// Confusion first: it stops the guards' coroutines, and the exit event then starts
			// their turn back towards Momo.
			if (ConfuseGuards && !isCyvitra)
				confuseGuards();
			SingletonMonoBehaviour<GameEventManager>.Instance.TriggerExitDrainCannon(ballBody);
		}
		reset();
	}

	private void loseLife(bool isCyvitra)
	{
		if (isCyvitra)
		{
			if (Cyvitra.Instance != null)
				Cyvitra.Instance.LoseLife("draincannon");
		}
		else
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.LoseLife("draincannon");
		}
	}

	private void confuseGuards()
	{
		foreach (Guard guard in FindObjectsOfType(typeof(Guard)))
		{
			if (!guard.Defeated)
			{
				guard.BeginConfusion();
				StartCoroutine(endConfusion(guard));
			}
		}
	}

	private IEnumerator endConfusion(Guard guard)
	{
		yield return new WaitForSeconds(guard.ConfusedTime);
		// A guard hit meanwhile is defeated, and one no longer confused is left as it is.
		if (guard != null && guard.IsVulnerable)
			guard.StopConfusion();
	}

	private void reset()
	{
		state = DrainState.Idle;
		ball = null;
		ballBody = null;
		ballInside = false;
	}

	/// <summary>
	/// The ball's collider sits on the physics object, a child of the BallController.
	/// </summary>
	private BallController ballOf(Collider other)
	{
		if (other.rigidbody == null || other.transform.parent == null)
			return null;
		return other.transform.parent.GetComponent<BallController>();
	}
}
