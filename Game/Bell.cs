using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bell the ball rings. Every ring fires Triggered; Kuton listens and becomes vulnerable if by
/// then every guard in Enemies has been defeated.
/// </summary>
public class Bell : GameTrigger
{
	/// <summary>
	/// Guards that must be defeated before a ring counts; spawned guards are added as they land.
	/// </summary>
	public List<Guard> Enemies = new List<Guard>();

	public AudioClip RingSound;

	/// <summary>
	/// Layers that ring the bell; 256 is layer 8, the Momo layer.
	/// </summary>
	public LayerMask LayerMask = 256;

	public bool AllEnemiesKilled
	{
		get
		{
			foreach (Guard enemy in Enemies)
			{
				if (enemy != null && !enemy.Defeated)
					return false;
			}
			return true;
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if (PhysicsP.CheckWithLayerMask(collision, LayerMask))
		{
			SingletonMonoBehaviour<AudioManager>.Instance.Play(RingSound);
			if (animation != null)
				animation.Play();
			trigger();
		}
	}
}
