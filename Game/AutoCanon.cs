/*
 * Catches a rigidbody from the layers in LayerMask, pulls it to LockPoint, holds it for LoadTime
 * seconds and then launches it with an impulse. Control runs OnCollisionEnter, StartCanonRoutine,
 * canonRoutine, Lock, then Fire, and the virtual steps can be replaced by subclasses. loadedBody
 * marks the one body being handled, so further collisions are ignored until Fire or StopCoroutines
 * clears it.
 */
using System.Collections;
using UnityEngine;

public class AutoCanon : MonoBehaviour
{
	public float LoadTime = 1f;

	public Vector3 Force = new Vector3(0, 0, 100);

	/// <summary>
	/// When unset, Start falls back to this transform.
	/// </summary>
	public Transform LockPoint;

	public float LockTime = 0.2f;

	public bool IsActive = true;

	/// <summary>
	/// Layers the cannon catches; 256 is layer 8, the Momo layer.
	/// </summary>
	public LayerMask LayerMask = 256;

	public AudioClip LoadSound;
	public AudioClip FireSound;

	private Rigidbody loadedBody;

	protected virtual void Start()
	{
		if (LockPoint == null)
			LockPoint = transform;
	}

	public void Enable()
	{
		enabled = true;
	}

	public void MakeActive()
	{
		IsActive = true;
	}

	public void MakeInActive()
	{
		IsActive = false;
	}

	/// <summary>
	/// Cancels a shot in progress and releases the caught body back to physics, so the cannon can
	/// catch again.
	/// </summary>
	public void StopCoroutines()
	{
		StopAllCoroutines();
		if (loadedBody != null)
			loadedBody.isKinematic = false;
		loadedBody = null;
	}

	/// <summary>
	/// Collisions reach disabled components too, so enabled is checked here.
	/// </summary>
	protected virtual void OnCollisionEnter(Collision collision)
	{
		if (!enabled || !IsActive || loadedBody != null)
			return;
		Rigidbody body = collision.rigidbody;
		if (body == null || !PhysicsP.CheckWithLayerMask(collision, LayerMask))
			return;
		loadedBody = body;
		// Force is given in local space and turned into world space at catch time, so rotating the
		// cannon later does not change this shot.
		StartCanonRoutine(LoadTime, body, transform.TransformDirection(Force));
	}

	protected virtual void StartCanonRoutine(float loadTime, Rigidbody rbToShoot, Vector3 force)
	{
		StartCoroutine(canonRoutine(loadTime, rbToShoot, force));
	}

	IEnumerator canonRoutine(float loadTime, Rigidbody rbToShoot, Vector3 force)
	{
		yield return StartCoroutine(Lock(rbToShoot));
		yield return new WaitForSeconds(loadTime);
		Fire(rbToShoot, force);
	}

	/// <summary>
	/// Makes the body kinematic and moves it in a straight line to LockPoint over LockTime seconds.
	/// With LockTime 0.2 and 0.05 s frames, the fractions are 0.25, 0.5, 0.75 and 1.0.
	/// </summary>
	protected virtual IEnumerator Lock(Rigidbody rbToShoot)
	{
		SingletonMonoBehaviour<AudioManager>.Instance.Play(LoadSound);
		rbToShoot.velocity = Vector3.zero;
		rbToShoot.isKinematic = true;
		Vector3 start = rbToShoot.position;
		float time = 0;
		while (time < LockTime)
		{
			time += Time.deltaTime;
			rbToShoot.position = Vector3.Lerp(start, LockPoint.position, time / LockTime);
			yield return null;
		}
		// Snaps to the end point, which also covers a LockTime of 0, where the loop never runs.
		rbToShoot.position = LockPoint.position;
	}

	protected virtual void Fire(Rigidbody rbToShoot, Vector3 force)
	{
		// Cleared before the null check, so the cannon can catch again even when the body is gone.
		loadedBody = null;
		if (rbToShoot == null)
			return;
		rbToShoot.isKinematic = false;
		// Zeroing the velocity means the impulse alone sets the launch.
		rbToShoot.velocity = Vector3.zero;
		rbToShoot.AddForce(force, ForceMode.Impulse);
		SingletonMonoBehaviour<AudioManager>.Instance.Play(FireSound);
	}
}
