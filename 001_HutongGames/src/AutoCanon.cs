using System.Collections;
using UnityEngine;

/// <summary>
/// A cannon that catches the ball. When an enabled, active cannon is hit by a body on its layers,
/// it locks the body in its mouth (held still, kinematic), waits LoadTime and fires it with Force,
/// turned into the cannon's axes at the moment of the catch. It holds one body at a time.
/// Subclasses change the lock, the firing or the whole routine.
/// </summary>
public class AutoCanon : MonoBehaviour
{
	/// <summary>
	/// Seconds between the lock and the shot.
	/// </summary>
	public float LoadTime = 1f;

	/// <summary>
	/// The shot's impulse, in the cannon's local axes.
	/// </summary>
	public Vector3 Force = new Vector3(0, 0, 100);

	/// <summary>
	/// Where the body is held; the cannon itself if left empty.
	/// </summary>
	public Transform LockPoint;

	/// <summary>
	/// Seconds the body takes to slide into LockPoint.
	/// </summary>
	public float LockTime = 0.2f;

	/// <summary>
	/// Only an active cannon catches; MakeActive and MakeInActive set this.
	/// </summary>
	public bool IsActive = true;

	/// <summary>
	/// Layers the cannon catches; 256 is layer 8, the Momo layer.
	/// </summary>
	public LayerMask LayerMask = 256;

	public AudioClip LoadSound;
	public AudioClip FireSound;

	/// <summary>
	/// The body caught and not yet fired.
	/// </summary>
	private Rigidbody loadedBody;

	protected virtual void Start()
	{
		if (LockPoint == null)
			LockPoint = transform;
	}

	/// <summary>
	/// Switches a disabled cannon on.
	/// </summary>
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
	/// Stops a routine under way and lets go of the body it held.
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
	/// Stops the body and slides it into LockPoint, where it stays until fired.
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
		rbToShoot.position = LockPoint.position;
	}

	/// <summary>
	/// Lets go of the body with the impulse force.
	/// </summary>
	protected virtual void Fire(Rigidbody rbToShoot, Vector3 force)
	{
		loadedBody = null;
		if (rbToShoot == null)
			return;
		rbToShoot.isKinematic = false;
		rbToShoot.velocity = Vector3.zero;
		rbToShoot.AddForce(force, ForceMode.Impulse);
		SingletonMonoBehaviour<AudioManager>.Instance.Play(FireSound);
	}
}
