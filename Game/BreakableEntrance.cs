/*
 * A door that breaks on its HitsTillBreak-th collision or trigger contact from any layer. It plays
 * an optional sound, fires its trigger and deactivates itself.
 */
using UnityEngine;

public class BreakableEntrance : GameTriggerOnce
{
	public int HitsTillBreak = 1;
	public AudioClip BreakSound;

	private int currentHits;

	private void OnCollisionEnter()
	{
		hit();
	}

	private void OnTriggerEnter()
	{
		hit();
	}

	private void hit()
	{
		// The count is never reset. With HitsTillBreak at 0 or less it never matches, so the door
		// never breaks.
		currentHits++;
		// Equality, so the door breaks exactly once.
		if (currentHits == HitsTillBreak)
		{
			if (BreakSound != null)
				SingletonMonoBehaviour<AudioManager>.Instance.Play(BreakSound);
			trigger();
			gameObject.SetRecursivelyActive(false);
		}
	}

	private void OnDestroy()
	{
		BreakSound = null;
	}
}
