/*
 * A pickup that triggers once on entry, plays an optional sound and deactivates itself.
 */
using UnityEngine;

public class HiddenGem : GameTriggerOnce
{
	public AudioClip Sound;

	private void OnTriggerEnter()
	{
		// Skips the sound and deactivation on a repeated entry.
		if (IsTriggered)
			return;

		trigger();
		if (Sound != null)
			SingletonMonoBehaviour<AudioManager>.Instance.Play(Sound);
		gameObject.SetRecursivelyActive(false);
	}

	private void OnDestroy()
	{
		Sound = null;
	}
}
