/*
 * A target that reacts to hits from the layers in LayerMask. On a hit it plays its animation and a
 * sound, awards Points when above zero, and fires its trigger.
 */
using UnityEngine;

public class AnimatedTarget : GameTrigger
{
	public int Points = 0;
	public AudioClip HitSound;

	/// <summary>
	/// Layers that count as a hit; 256 is layer 8, the Momo layer.
	/// </summary>
	public LayerMask LayerMask = 256;

	private Animation anim;

	void Awake()
	{
		// Falls back to a child Animation. Without any Animation, every matching hit counts.
		anim = animation != null ? animation : GetComponentInChildren<Animation>();
	}

	void OnCollisionEnter(Collision collision)
	{
		if (!PhysicsP.CheckWithLayerMask(collision, LayerMask))
			return;
		if (anim != null)
		{
			// While the animation is still playing, a hit is ignored completely, with no sound, no
			// points and no trigger.
			if (anim.isPlaying)
				return;
			anim.Play();
		}
		SingletonMonoBehaviour<AudioManager>.Instance.Play(HitSound);
		if (Points > 0)
			SingletonMonoBehaviour<PointsManager>.Instance.AddPoints(Points, transform.position);
		trigger();
	}
}
