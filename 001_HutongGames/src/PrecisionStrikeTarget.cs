using UnityEngine;

/// <summary>
/// A mini target of a precision strike, shown by its PrecisionStrikeTrigger. It fires once, with
/// PrecisionStrikeTargetEventArgs: when the ball hits it (hit is true) or, if TimeLimit is above 0,
/// when that many seconds pass after it is shown without a hit (hit is false). Then it hides.
/// </summary>
public class PrecisionStrikeTarget : GameTrigger
{
	/// <summary>
	/// True if the ball hit the target, false if its time ran out.
	/// </summary>
	[HideInInspector]
	public bool hit;

	/// <summary>
	/// Seconds the target waits for the ball once shown; 0 waits for ever.
	/// </summary>
	public float TimeLimit = 0;

	public int Points = 0;
	public AudioClip HitSound;

	/// <summary>
	/// Layers that count as a hit; 256 is layer 8, the Momo layer.
	/// </summary>
	public LayerMask LayerMask = 256;

	private float timeLeft;
	private bool done;

	void OnEnable()
	{
		hit = false;
		done = false;
		timeLeft = TimeLimit;
	}

	void Update()
	{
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
		gameObject.SetActive(false);
	}
}
