/*
 * A block that breaks after HitsTillBreak hits from the layers in LayerMask. Earlier hits play
 * HitSound. The last hit plays BreakSound, awards points, fires the trigger and deactivates the
 * object.
 */
using UnityEngine;

public class BreakableBlock : GameTrigger
{
	public int HitsTillBreak = 1;
	public int Points = 0;
	public AudioClip HitSound;
	public AudioClip BreakSound;

	/// <summary>
	/// Layers that count as a hit; 256 is layer 8, the Momo layer.
	/// </summary>
	public LayerMask LayerMask = 256;

	private int hits;

	void OnEnable()
	{
		// Resetting here means a reactivated block starts its count over.
		hits = 0;
	}

	void OnCollisionEnter(Collision collision)
	{
		// Once the block is broken, or when HitsTillBreak is 0 or less, every hit is ignored.
		if (hits >= HitsTillBreak || !PhysicsP.CheckWithLayerMask(collision, LayerMask))
			return;
		hits++;
		if (hits < HitsTillBreak)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.Play(HitSound);
			return;
		}
		SingletonMonoBehaviour<AudioManager>.Instance.Play(BreakSound);
		if (Points > 0)
			SingletonMonoBehaviour<PointsManager>.Instance.AddPoints(Points, transform.position);
		trigger();
		gameObject.SetRecursivelyActive(false);
	}
}
