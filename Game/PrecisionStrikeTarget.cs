/*
 * A target that must be hit from the layers in LayerMask, optionally within TimeLimit seconds.
 * Either outcome is reported once through finish, which stores the result in hit, fires the
 * trigger with this target as event data and deactivates the object.
 */
using UnityEngine;

public class PrecisionStrikeTarget : GameTrigger
{
	[HideInInspector]
	public bool hit;

	public float TimeLimit = 0;

	public int Points = 0;
	public AudioClip HitSound;

	/// <summary>
	/// Layers that count as a hit; 256 is layer 8, the Momo layer.
	/// </summary>
	public LayerMask LayerMask = 256;

	private float timeLeft;
	/// <summary>
	/// Stops a hit and a timeout in the same frame from both reporting.
	/// </summary>
	private bool done;

	void OnEnable()
	{
		hit = false;
		done = false;
		timeLeft = TimeLimit;
	}

	void Update()
	{
		// A TimeLimit of 0 or less never expires. With a limit of 5, finish(false) runs on the
		// first frame after 5 seconds have passed.
		if (done || TimeLimit <= 0)
			return;
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0)
			finish(false);
	}

	void OnCollisionEnter(Collision collision)
	{
		if (!done && PhysicsP.CheckWithLayerMask(collision, LayerMask))
		{
			SingletonMonoBehaviour<AudioManager>.Instance.Play(HitSound);
			if (Points > 0)
				SingletonMonoBehaviour<PointsManager>.Instance.AddPoints(Points, transform.position);
			finish(true);
		}
	}

	void finish(bool wasHit)
	{
		done = true;
		hit = wasHit;
		trigger(new PrecisionStrikeTargetEventArgs(this));
		// Deactivating stops Update, so no further timeout ticks happen.
		gameObject.SetActive(false);
	}
}
