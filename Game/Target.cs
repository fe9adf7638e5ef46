using UnityEngine;

public class Target : GameTrigger
{
	public int Points = 0;
	public AudioClip HitSound;

	/// <summary>
	/// Layers that count as a hit; 256 is layer 8, the Momo layer.
	/// </summary>
	public LayerMask LayerMask = 256;

	void OnCollisionEnter(Collision collision)
	{
		if (PhysicsP.CheckWithLayerMask(collision, LayerMask))
		{
			SingletonMonoBehaviour<AudioManager>.Instance.Play(HitSound);
			if (Points > 0)
				SingletonMonoBehaviour<PointsManager>.Instance.AddPoints(Points, transform.position);
			trigger();
		}
	}
}
